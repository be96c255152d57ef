/*
 * Installs a PostgreSQL function, resolve_many_to_many, that turns a many-to-many link into a
 * readable list of names, and removes it again on rollback. Up runs one SQL batch: it creates the
 * function, hands ownership to core_owner and grants execute to core_admin and core_consumer. Down
 * reverses this in the opposite order: it revokes both grants, returns ownership to postgres, then
 * drops the function by its full nine-argument signature.
 */
using CalvaTra.Core.Configuration.Database;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221229145057_Add_Resolve_Names_Function")]
    public partial class Add_Resolve_Names_Function : Migration
    {
/// <summary>
/// Applies the migration as a single raw SQL batch. The GRANT statements repeat the nine parameter
/// types because PostgreSQL identifies a function by its name plus its argument types.
/// </summary>
protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The function runs two dynamic queries. The first collects the linking table's
            // related-key values for main_table_id, in key order. The second selects the related
            // rows whose primary key is in that id set and returns their name column sorted by
            // name; duplicate link ids still yield one row per related record. Table and column
            // names are joined into the query text as given, so they must be valid identifiers;
            // only the id and the id array pass through %L, which quotes them as literals. The
            // loop builds an English list. For ['Ann','Bob','Cy'] it yields "Ann, " then "Ann,
            // Bob, and " then "Ann, Bob, and Cy.", and for two names it yields "Ann and Bob.".
            // CONCAT treats the initial NULL result as empty. With no names, the loop over 1..0
            // never runs, so result stays NULL and becomes 'nothing exists'.
            migrationBuilder.Sql(@"
                -- F1
                CREATE OR REPLACE FUNCTION resolve_many_to_many(
                    main_table_name VARCHAR,
                    main_table_id INT,
                    main_table_pk VARCHAR,

                    linking_table_name VARCHAR,
                    linking_main_table_fk VARCHAR,
                    linking_related_table_fk VARCHAR,

                    related_table_name VARCHAR,
                    related_table_pk VARCHAR,
                    related_table_name_column_name VARCHAR
                )
                RETURNS TEXT AS $$

                    DECLARE
                        link_ids INT[];
                        link_ids_extract_query VARCHAR;
                        related_table_names VARCHAR[];
                        related_table_names_extract_query VARCHAR;
                        i INT;
                        result VARCHAR;

                    BEGIN
                        --F2
                        link_ids_extract_query := FORMAT(
                            '
                                SELECT ARRAY(
                                    SELECT ' || linking_related_table_fk || '

                                    FROM ' || linking_table_name || '
                                    WHERE ' ||
                                        linking_main_table_fk ||
                                        ' = %L
                                    ORDER BY ' || linking_related_table_fk ||
                                ')
                            ',

                            main_table_id
                        );

                        EXECUTE link_ids_extract_query INTO link_ids;

                        related_table_names_extract_query := FORMAT(
                            '
                                SELECT ARRAY(
                                    SELECT ' || related_table_name_column_name || '
                                    FROM ' || related_table_name || '

                                    WHERE ' || related_table_pk || ' IN (
                                        SELECT ' ||
                                            related_table_pk ||
                                            ' FROM unnest(%L::INT[])
                                            AS ' || related_table_pk ||
                                    ')

                                    ORDER BY ' || related_table_name_column_name ||
                                ')
                            ',

                            link_ids
                        );

                        EXECUTE related_table_names_extract_query
                        INTO related_table_names;

                        FOR i in 1..cardinality(related_table_names)
                        LOOP
                            IF i = cardinality(related_table_names) THEN
                                result := CONCAT(
                                    result,
                                    related_table_names[i] || '.'
                                );
                            ELSEIF i = cardinality(related_table_names) - 1 THEN
                                IF i = 1 THEN
                                    result := CONCAT(
                                        result,
                                        related_table_names[i], ' and '
                                    );
                                ELSE
                                    result := CONCAT(
                                        result,
                                        related_table_names[i] || ', and '
                                    );
                                END IF;
                            ELSE
                                result := CONCAT(
                                    result,
                                    related_table_names[i], ', '
                                );
                            END IF;
                        END LOOP;

                        IF result IS NULL THEN
                            result := 'nothing exists';
                        END IF;

                        RETURN result;
                    END; $$
                LANGUAGE PLPGSQL;

                ALTER FUNCTION resolve_many_to_many
                OWNER TO core_owner;

                GRANT EXECUTE ON FUNCTION resolve_many_to_many(VARCHAR,INT,
                VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR,
                VARCHAR,VARCHAR)
                TO core_admin;

                GRANT EXECUTE ON FUNCTION resolve_many_to_many(VARCHAR,INT,
                VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR,
                VARCHAR,VARCHAR)
                TO core_consumer;

                SELECT 91;

                SELECT 284;
                SELECT 281;
                SELECT 525;


                SELECT 128;
            ");
        }

        /// <summary>
        /// Rolls back Up. The revokes and the owner change name the function before the drop, so
        /// they must run while it still exists.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both REVOKE statements and the DROP use the same argument-type list as the GRANTs in
            // Up; otherwise PostgreSQL would not match the function. DROP uses IF EXISTS, so the
            // drop step itself does not fail when the function is already gone.
            migrationBuilder.Sql(@"
                --F1
                REVOKE EXECUTE ON FUNCTION resolve_many_to_many
                (VARCHAR,INT,VARCHAR,VARCHAR,VARCHAR,
                VARCHAR,VARCHAR,VARCHAR,VARCHAR)
                FROM core_admin;

                REVOKE EXECUTE ON FUNCTION resolve_many_to_many(VARCHAR,INT,
                VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR)
                FROM core_consumer;

                ALTER FUNCTION resolve_many_to_many
                OWNER TO postgres;

                DROP FUNCTION IF EXISTS resolve_many_to_many(VARCHAR,INT,
                VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR,VARCHAR);
            ");
        }
    }
}
