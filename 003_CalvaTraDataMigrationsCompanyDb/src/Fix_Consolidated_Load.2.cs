/*
 * Registers a PostgreSQL function, update_consolidated_load_records, that recalculates shuttle
 * load data in place. The function is sent as one raw SQL statement when the migration is applied.
 * It first writes a start row to shuttle_load_log, then derives guide, MTOW and axle weight values
 * on shuttle_load. It rebuilds the messages of the newest load per shuttle and load time from
 * rack_error, backfills and reclassifies carriage assignments, and finally clears
 * data_update_required and updates the log row held in log_id. The steps run in order, so each one
 * sees the rows changed by the steps before it. This migration only defines the function and never
 * calls it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <summary>
    /// The DbContext attribute ties this migration to CompanyDbContext, so it is applied only to
    /// that context's database. The Migration attribute gives the id that Entity Framework Core
    /// uses to order it among the other migrations and to record it in the migrations history table
    /// once it has been applied. If that id changes, a database that has already been migrated
    /// treats this as a new, unapplied migration.
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210810185804_Fix_Consolidated_Load")]
    public class Fix_Consolidated_Load : Migration
    {
        /// <summary>
        /// Up only issues CREATE OR REPLACE, so applying it defines the function, or replaces one
        /// with the same name and no arguments, without changing any rows. In the body, each
        /// shuttle_load takes guide_desc from the rack of the lowest shuttle_load_id for the same
        /// shuttle, counting only active, non-deleted racks, and gets NULL when none match.
        /// Carriage assignments are then reclassified by inclusive asset weight bands of 3000 to
        /// 3600, 5000 to 5500 and 6500 to 7200 lb. Any other weight keeps its mtow_desc, including
        /// the rows that were backfilled just before from top-level assets that have a rack.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder) {
            // Worked MTOW example: a load of 8500 kg is scaled by 1.1 to 9350, and the smallest
            // band above that is 10500, so mtow_desc becomes 3. At 16400 kg the scaled value of
            // 18040 exceeds every band, so the result is NULL. Both message inserts skip any load
            // that already has a message. A load that keeps an excluded number after the delete
            // therefore gets nothing new, and the second insert, which joins through sl.rack_id,
            // skips the loads the first insert filled. Each rack_error parameter is split on
            // semicolons, one row per piece.
            migrationBuilder.Sql(@"CREATE OR REPLACE FUNCTION update_consolidated_load_records()
                                RETURNS void
                                LANGUAGE plpgsql
                                AS $function$
                                    DECLARE log_id BIGINT;
                                    BEGIN

                                    INSERT INTO shuttle_load_log (date, message, type, created, modified, active, deleted, created_by, modified_by, executed_by)
                                    VALUES(NOW(), 'Shuttle load recalcs started!', 2, NOW(), NOW(), true, false, 'DB', 'DB', 'DB')
                                    RETURNING shuttle_load_log_id INTO log_id;

	                                /* Update the guide sizes based on first rack */
	                                UPDATE shuttle_load sl
	                                SET guide_desc = (
		                                SELECT guide_category 
		                                FROM rack r 
		                                JOIN shuttle_load sl2 ON r.rack_id = sl2.rack_id AND sl.shuttle_id = sl2.shuttle_id 
		                                WHERE r.active = TRUE AND r.deleted = FALSE
		                                ORDER BY sl2.shuttle_load_id LIMIT 1);

	                                /* Update MTOW based on total weight */
	                                UPDATE shuttle_load sl
	                                SET mtow_desc = (
		                                WITH current_weights (mtow_desc_id, weight_kg) AS (VALUES
			                                (1, 7000),
			                                (2, 9000),
			                                (3, 10500),
			                                (4, 12000),
			                                (5, 14000),
			                                (6, 16000),
			                                (7, 17000),
			                                (8, 18000)
		                                )
		                                SELECT (
			                                SELECT g.mtow_desc_id FROM current_weights g 
			                                WHERE g.weight_kg > sl.weight_kg * 1.1 
			                                ORDER BY weight_kg LIMIT 1
		                                )
	                                );


	                                /* Update axle weight based on first carriage in the front */
	                                UPDATE shuttle_load sl SET axle_weight = (
		                                WITH carriages (mtow_desc_id, weight_lb) AS (VALUES
			                                (CalvaTra.MtowDescKnownValueIds.SB_3570), (CalvaTra.MtowDescKnownValueIds.SB_5070), (CalvaTra.MtowKnownValueIds.LongWheelBase)
		                                )
		                                SELECT weight_lb
		                                FROM carriages c
		                                JOIN asset_carriage_assigned aca ON aca.mtow_desc = c.mtow_desc_id
		                                WHERE aca.shuttle_id = sl.shuttle_id
		                                AND aca.asset_carriage_assigned_number = (SELECT MIN(asset_carriage_assigned_number) FROM asset_carriage_assigned aca2 WHERE aca2.shuttle_id = sl.shuttle_id)
	                                );


	                                /* Delete errors */
	                                DELETE FROM shuttle_load_message
	                                WHERE shuttle_load_id IN (SELECT MAX(shuttle_load_id) FROM shuttle_load sl GROUP BY shuttle_id, load_datatime) 
	                                AND message_number NOT IN (814, 03131, 03139);


	                                /* Insert new msg's */
	                                INSERT INTO shuttle_load_message (shuttle_load_message_number, shuttle_load_id, message_number, severity_number, parameter1, parameter2, parameter3, active, deleted, created, modified, created_by, modified_by)

	                                SELECT 
	                                ROW_NUMBER() OVER (PARTITION BY sl.shuttle_id, sl.load_datatime ORDER BY sl.shuttle_id, sl.load_datatime, rack_error.error_number, parameter) AS shuttle_load_message_number, 
	                                sl.shuttle_load_id, 
	                                rack_error.error_number AS message_number,
	                                rack_error.error_code AS severity_number,
	                                parameter,
	                                NULL,
	                                NULL,
	                                TRUE,
	                                FALSE,
	                                sl.created,
	                                sl.modified,
	                                sl.created_by,
	                                sl.modified_by
                                FROM shuttle_load sl
                                JOIN shuttle_assets sa ON sa.shuttle_id = sl.shuttle_id 
                                JOIN rack_error ON rack_error.rack_id = sa.rack_id AND rack_error.load_datatime = sl.load_datatime
                                CROSS JOIN unnest(string_to_array(rack_error.parameter, ';')) AS parameter
	                                WHERE sl.shuttle_load_id NOT IN (SELECT DISTINCT shuttle_load_id FROM shuttle_load_message)
	                                AND sl.shuttle_load_id IN (SELECT MAX(shuttle_load_id) FROM shuttle_load sl GROUP BY shuttle_id, load_datatime) 
	                                AND rack_error.deleted = FALSE
                                    AND rack_error.error_number != 154
	                                AND sl.weight_kg > 0;

                                    INSERT INTO shuttle_load_message (shuttle_load_message_number, shuttle_load_id, message_number, severity_number, parameter1, parameter2, parameter3, active, deleted, created, modified, created_by, modified_by)

	                                SELECT 
	                                ROW_NUMBER() OVER (PARTITION BY sl.shuttle_id, sl.load_datatime ORDER BY sl.shuttle_id, sl.load_datatime, rack_error.error_number, parameter) AS shuttle_load_message_number, 
	                                sl.shuttle_load_id, 
	                                rack_error.error_number AS message_number,
	                                rack_error.error_code AS severity_number,
	                                parameter,
	                                NULL,
	                                NULL,
	                                TRUE,
	                                FALSE,
	                                sl.created,
	                                sl.modified,
	                                sl.created_by,
	                                sl.modified_by
                                FROM shuttle_load sl
                                JOIN rack ON rack.rack_id = sl.rack_id 
                                JOIN rack_error ON rack_error.rack_id = rack.rack_id AND rack_error.load_datatime = sl.load_datatime
                                CROSS JOIN unnest(string_to_array(rack_error.parameter, ';')) AS parameter
	                                WHERE sl.shuttle_load_id NOT IN (SELECT DISTINCT shuttle_load_id FROM shuttle_load_message)
	                                AND sl.shuttle_load_id IN (SELECT MAX(shuttle_load_id) FROM shuttle_load sl GROUP BY shuttle_id, load_datatime) 
	                                AND rack_error.deleted = FALSE
                                    AND rack_error.error_number != 154
	                                AND sl.weight_kg > 0;

                                    /* Fix assets that are missing asset carriage assigned records */
                                    INSERT INTO asset_carriage_assigned (shuttle_id, mtow_desc, asset_carriage_assigned_number, active, deleted, created, modified, created_by, modified_by)
                                    SELECT (SELECT shuttle_id FROM rack rack1 WHERE rack1.rack_id = ast.rack_id), mtow_desc, asset_number, true, false, NOW(), NOW(), 'DB', 'DB' from asset ast 
                                    where parent_asset_number is null and mtow_desc != 0 and ast.rack_id is not null 
                                    and asset_number not in (select asset_number from asset_carriage_assigned);

                                    /* Adjust mtow desc based on weight of carriage */
                                    update asset_carriage_assigned aca 
                                    SET mtow_desc = CalvaTra.MtowDescKnownValueIds.SB_3570 where asset_number in (select asset_number from asset ast WHERE ast.weight_lb >= 3000 and ast.weight_lb <= 3600);

                                    update asset_carriage_assigned aca 
                                    SET mtow_desc = CalvaTra.MtowDescKnownValueIds.SB_5070 where asset_number in (select asset_number from asset ast WHERE ast.weight_lb >= 5000 and ast.weight_lb <= 5500);

                                    update asset_carriage_assigned aca 
                                    SET mtow_desc = CalvaTra.MtowKnownValueIds.LongWheelBase where asset_number in (select asset_number from asset ast WHERE ast.weight_lb >= 6500 and ast.weight_lb <= 7200);
        
                                    UPDATE shuttle_load SET data_update_required = false;
                                    UPDATE shuttle_load_log SET type = 2 WHERE shuttle_load_log_id = log_id;
                                END
                                $function$");
        }
    }
}
