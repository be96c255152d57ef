/*
 * Extends EF Core's migration differ so that entity types carrying a "HasHistoryTable" annotation
 * get PostgreSQL history support instead of plain column changes. GetDifferences starts from the
 * base operations and strips the column-level operations for tables whose source entity is
 * annotated. It then compares the old and new annotation for each target entity type and appends
 * raw SqlOperations. These add INHERIT plus triggers when the annotation appears, drop the
 * triggers and remove inheritance when it disappears, and rebuild the triggers when new columns
 * appear. The annotation value is the history table name and is written into the SQL verbatim.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update.Internal;

namespace CalvaTra.Core.Configuration.Database.Migrations;

public class MigrationsModelDiffer : Microsoft.EntityFrameworkCore.Migrations.Internal.MigrationsModelDiffer
{
    public MigrationsModelDiffer(IRelationalTypeMappingSource typeMappingSource,
        IMigrationsAnnotationProvider migrationsAnnotationProvider,
        IRelationalAnnotationProvider relationalAnnotationProvider,
        IRowIdentityMapFactory rowIdentityMapFactory,
        CommandBatchPreparerDependencies commandBatchPreparerDependencies)
        : base(typeMappingSource, migrationsAnnotationProvider, relationalAnnotationProvider,
            rowIdentityMapFactory, commandBatchPreparerDependencies)
    {
    }

    public override IReadOnlyList<MigrationOperation> GetDifferences(IRelationalModel? source,
        IRelationalModel? target)
    {
        var diff = base.GetDifferences(source, target);
        // With no source or no target model, for example when there is no earlier model, there is
        // nothing to compare, so the base operations are returned unchanged.
        if (source == null || target == null) return diff;
        // Keyed by entity type name rather than table name, and holding only annotated source
        // entities, so the per-entity lookup below still finds an entity whose table was renamed.
        var entityTypes = source.Model.GetEntityTypes().Where(t => t.FindAnnotation("HasHistoryTable")!=null)
            .ToDictionary(t => t.Name, t => t);

        // We currently can't update the data fields of tables that use inheritance
        // https://www.postgresql.org/docs/current/ddl-inherit.html#DDL-INHERIT-CAVEATS
        // so we drop the inherited table and re-add it
        // We also need to drop the any trigger functions and add them again
        var tableChanges = diff
            .Where(d => d is ColumnOperation or RenameColumnOperation or DropColumnOperation)
            .OfType<ITableMigrationOperation>()
            .ToLookup(d => d.Table);

        // Holds the exact operation instances taken from diff, so the filter below removes those
        // same objects and leaves everything else in its original order.
        var removeChanges = new List<MigrationOperation>();
        foreach (var tableChange in tableChanges)
        {
            // Tables are matched by name only, ignoring schema, and the first entity type mapped
            // to that table decides; a table with no annotated source entity keeps its column
            // operations.
            var entity = source.Model.GetEntityTypes().FirstOrDefault(e => tableChange.Key == e.GetTableName());
            if (entity?.FindAnnotation("HasHistoryTable") != null)
            {
                removeChanges.AddRange(tableChange.Cast<MigrationOperation>());
            }
        }

        // Remove the old entity field changes because we do our own table rebuilding
        var result = diff.Where(d => !removeChanges.Contains(d)).ToList();

        // Only target entity types are visited, so an annotated entity present in the source but
        // absent from the target gets no trigger or inheritance SQL here.
        foreach (var targetModel in target.Model.GetEntityTypes())
        {
            var newTableAnnotation = targetModel.FindAnnotation("HasHistoryTable");
            entityTypes.TryGetValue(targetModel.Name, out var sourceModel);
            var oldTableAnnotation = sourceModel?.FindAnnotation("HasHistoryTable");
            if (newTableAnnotation == null && oldTableAnnotation == null) continue;
            // The SQL is appended after the remaining base operations, so any table created in
            // this migration already exists when INHERIT and the triggers run.
            if (oldTableAnnotation == null && newTableAnnotation != null)
            {
                // Just the table alteration
                result.Add(GenerateInheritSql(targetModel, (string)newTableAnnotation.Value!));
                // Create the entity_update trigger and entity_history_populate trigger functions
                result.Add(GenerateCreateSql(targetModel, (string)newTableAnnotation.Value!));
            }
            else if (newTableAnnotation == null)
            {
                // Dropping a table requires dropping the trigger functions first
                result.Add(GenerateDropTriggerSql(sourceModel!));
                // NO INHERIT only detaches the table from its parent and keeps its rows; the
                // history table name comes from the source annotation because the target has none.
                result.Add(GenerateDropInheritSql(sourceModel!, (string)oldTableAnnotation!.Value!));
            }
            else if (HasDifference(sourceModel, targetModel))
            {
                // Both annotations exist and new columns appeared, so the triggers are rebuilt to
                // put those columns in the history INSERT; inheritance is left as it is.
                result.Add(GenerateDropTriggerSql(sourceModel!));
                result.Add(GenerateCreateSql(targetModel, (string)newTableAnnotation.Value!));
            }
        }

        return result;
    }

    /// <summary>
    /// True when the source is missing or any target column name is absent from the source.
    /// Example: source id,name and target id,name,code gives true; target id alone gives false, so
    /// removals or type changes alone do not rebuild triggers.
    /// </summary>
    private static bool HasDifference(IReadOnlyEntityType? sourceModel, IReadOnlyEntityType targetModel)
    {
        if (sourceModel == null) return true;
        var sourceFields = sourceModel.GetProperties().Select(p => p.GetColumnName()).ToList();
        return targetModel.GetProperties().Any(p => !sourceFields.Contains(p.GetColumnName()));
    }

    /// <summary>
    /// Drops each trigger before its function, since PostgreSQL refuses to drop a function a
    /// trigger still depends on; the names follow the {table}_update and {table}_history_populate
    /// pattern GenerateCreateSql creates.
    /// </summary>
    private static MigrationOperation GenerateDropTriggerSql(IReadOnlyEntityType sourceModel)
    {
        var tableName = sourceModel.GetTableName();
        var schema = sourceModel.GetSchema();
        return new SqlOperation
        {
            Sql = $"DROP TRIGGER {tableName}_update ON {schema}.{tableName};\r\n" +
                  $"DROP FUNCTION {schema}.{tableName}_update;\r\n" +
                  $"DROP TRIGGER {tableName}_history_populate ON {schema}.{tableName};\r\n" +
                  $"DROP FUNCTION {schema}.{tableName}_history_populate"
        };
    }

    private static MigrationOperation GenerateCreateSql(IReadOnlyEntityType targetModel, string historyTableName)
    {
        var tableName = targetModel.GetTableName();
        var schema = targetModel.GetSchema();
        // Before each update the row is stamped with the current user and given a valid_range that
        // starts now with no upper bound, so the live row describes the current version.
        var tableUpdateSql = $$"""
            CREATE FUNCTION {{schema}}.{{tableName}}_update() RETURNS trigger AS
            $$ BEGIN
                new.updated_by = core.solmeren_current_user();
                new.valid_range = concat('[', now(), ',]')::tsrange;
                RETURN new;
            END;
            $$ LANGUAGE plpgsql;

            CREATE TRIGGER {{tableName}}_update
                BEFORE UPDATE
                ON {{schema}}.{{tableName}}
                FOR EACH ROW
            EXECUTE PROCEDURE {{schema}}.{{tableName}}_update();
            """;
        var specialFields = new List<string> { "updated_by", "valid_range" };

        var fields = targetModel.GetProperties().Select(p => p.GetColumnName()).ToList();
        // Puts ordinary columns first in case-insensitive order, then updated_by, then
        // valid_range. The history INSERT relies on this, because its VALUES list is the old
        // columns followed by the current user and a range, matched by position. Example:
        // valid_range,Name,id,updated_by sorts to id,Name,updated_by,valid_range.
        fields.Sort((a, b) =>
        {
            var aSpecial = specialFields.Contains(a);
            var bSpecial = specialFields.Contains(b);
            switch (aSpecial)
            {
                case true when bSpecial:
                    if (a == "updated_by") return -1;

                    return 1;
                default:
                {
                    return bSpecial switch
                    {
                        true => -1,
                        _ => aSpecial switch
                        {
                            true => 1,
                            _ => string.Compare(a, b, StringComparison.OrdinalIgnoreCase)
                        }
                    };
                }
            }
        });

        var newFields = string.Join(',', fields);
        // The same order without the two special columns, each read from the pre-change row; for
        // the example above this gives old.id,old.Name.
        var oldFields = string.Join(',', fields.Except(new[] { "valid_range", "updated_by" }).Select(f => "old." + f));

        // After an update, the previous version is copied into the history table with range [old
        // start, new start). After a delete, the IF branch writes a zero-length [now,now] marker
        // row and the shared INSERT then also writes the old version ending now, so a delete
        // yields two history rows.
        var tableInsertSql = $$"""
            CREATE FUNCTION {{schema}}.{{tableName}}_history_populate() RETURNS trigger AS
            $$
            DECLARE
                validEnd timestamp;
            BEGIN
                IF (TG_OP = 'DELETE') THEN
                    validEnd = NOW()::timestamp;
                    INSERT INTO {{historyTableName}} ({{newFields}})
                    VALUES ({{oldFields}}, core.solmeren_current_user(), 
                            --The record of the deletion has the same start and end time so it can be easily identified.
                            concat('[', validEnd, ',', validEnd, ']')::tsrange);
                ELSE
                    validEnd = LOWER(new.valid_range);
                END IF;
                
                INSERT INTO {{historyTableName}} ({{newFields}})
                VALUES ({{oldFields}}, core.solmeren_current_user(),
                        -- Note that the end range isn't inclusive of the validEnd date.
                        concat('[', lower(old.valid_range), ',', validEnd, ')')::tsrange);
                RETURN new;
            END;
            $$ LANGUAGE plpgsql;

            CREATE TRIGGER {{tableName}}_history_populate
                AFTER UPDATE OR DELETE
                ON {{schema}}.{{tableName}}
                FOR EACH ROW
            EXECUTE PROCEDURE {{schema}}.{{tableName}}_history_populate();
            """;

        return new SqlOperation
        {
            Sql = tableUpdateSql + "\r\n\r\n" + tableInsertSql
        };
    }

    /// <summary>
    /// Makes the entity table a child of the history table; the annotation value is used as the
    /// whole parent name, so it has to carry its own schema when one is needed.
    /// </summary>
    private static MigrationOperation GenerateInheritSql(IReadOnlyEntityType targetModel, string historyTableName)
    {
        var tableName = targetModel.GetTableName();
        var schema = targetModel.GetSchema();
        return new SqlOperation
        {
            Sql = $"ALTER TABLE {schema}.{tableName} INHERIT {historyTableName};"
        };
    }

    /// <summary>
    /// IsDestructiveChange marks the operation as one that may lose data, which EF tooling warns
    /// about when the migration is scaffolded.
    /// </summary>
    private static MigrationOperation GenerateDropInheritSql(IReadOnlyEntityType sourceModel, string historyTableName)
    {
        var tableName = sourceModel.GetTableName();
        var schema = sourceModel.GetSchema();
        return new SqlOperation
        {
            IsDestructiveChange = true,
            Sql = $"ALTER TABLE {schema}.{tableName} NO INHERIT {historyTableName};"
        };
    }
}
