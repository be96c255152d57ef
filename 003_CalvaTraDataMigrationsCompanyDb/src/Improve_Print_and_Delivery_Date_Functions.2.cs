/*
 * Registers a CompanyDbContext migration whose Up installs four PostgreSQL plpgsql functions
 * through raw SQL, each with CREATE OR REPLACE. The delivery-confirmation and bulk functions loop
 * over an order's jobs and call fnc_validate_delivery_date for each. That function reads
 * configuration_items and service center metadata, then calls fnc_pick_ticket_print_date, which
 * derives a date from scan rows in visit_details and sticker_applications. Down does nothing.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220617194840_Improve_Print_and_Delivery_Date_Functions")]
    public partial class Improve_Print_and_Delivery_Date_Functions : Migration
    {

        /// <summary>
        /// Each statement uses CREATE OR REPLACE, so applying Up again overwrites existing
        /// definitions with the same signature instead of failing. fnc_validate_delivery_date calls
        /// fnc_pick_ticket_print_date and is itself called by the two wrapper functions.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {

            // Returns picked_at unchanged when no configuration_items key matches
            // pick_ticket_format through fnc_input_contains. The matched value is only tested for
            // NULL. Otherwise it takes the earliest '0077' scan for the job across both tables. If
            // none exists, it uses the latest '0056' scan. If one exists, it uses the latest
            // '0077' scan strictly after it, and falls back to the latest '0056' scan when there
            // is none. It returns that date minus 5 hours. For example, '0077' scans at 10:00 and
            // 14:00 give 09:00. If no scan is found, it returns NULL.
            migrationBuilder
                .Sql(@"
CREATE OR REPLACE FUNCTION fnc_pick_ticket_print_date(
    pick_ticket_format varchar(128),
    job numeric,
    picked_at timestamp without time zone
)
    RETURNS timestamp without time zone
    LANGUAGE plpgsql
AS $function$
DECLARE
    min_ticket_print_config_value TEXT;
    min_ticket_print_date         TIMESTAMP;
    max_ticket_print_date         TIMESTAMP;
BEGIN
    SELECT INTO min_ticket_print_config_value value
    FROM configuration_items ci
    WHERE fnc_input_contains(pick_ticket_format, ci.key)
    ORDER BY value::int
    LIMIT 1;

    CASE
        WHEN min_ticket_print_config_value IS NOT NULL THEN
            SELECT INTO min_ticket_print_date min(scan_date)
                FROM (
                         (SELECT scan_date
                          FROM visit_details
                          WHERE job_number = job
                            AND code = '0077')
                         UNION
                         (SELECT scan_date FROM sticker_applications WHERE job_number = job AND code = '0077')
                         ) x;
            
            IF min_ticket_print_date IS NULL THEN
                SELECT INTO max_ticket_print_date max(scan_date)
                FROM (
                         (SELECT scan_date
                          FROM visit_details
                          WHERE job_number = job
                            AND code = '0056'
                          ORDER BY scan_date DESC
                          LIMIT 1)
                         UNION
                         (SELECT scan_date
                          FROM sticker_applications
                          WHERE job_number = job
                            AND code = '0056'
                          ORDER BY scan_date DESC
                          LIMIT 1)) x;
            ELSE
                SELECT INTO max_ticket_print_date max(scan_date)
                FROM (
                         (SELECT scan_date
                          FROM visit_details
                          WHERE job_number = job
                            AND code = '0077'
                            AND scan_date > min_ticket_print_date)
                         UNION
                         (SELECT scan_date
                          FROM sticker_applications
                          WHERE job_number = job
                            AND code = '0077'
                            AND scan_date > min_ticket_print_date)
                         ) x;

                IF max_ticket_print_date IS NULL THEN
                    SELECT INTO max_ticket_print_date max(scan_date)
                    FROM (
                             (SELECT scan_date
                              FROM visit_details
                              WHERE job_number = job
                                AND code = '0056'
                              ORDER BY scan_date DESC
                              LIMIT 1)
                             UNION
                             (SELECT scan_date
                              FROM sticker_applications
                              WHERE job_number = job
                                AND code = '0056'
                              ORDER BY scan_date DESC
                              LIMIT 1)) x;
                END IF;
            END IF;

            RETURN max_ticket_print_date - INTERVAL '5 hours';
        ELSE
            RETURN picked_at;
        END CASE;
END;
$function$;");
            
            // With no MAX_EXPIRE_PICK_TICKETS_IN_DAYS in the service center metadata, the result
            // is TRUE only when HARD_RESTRICT_BY_EXPIRE_DATE is false. A NULL flag falls to
            // 'FALSE'. Otherwise tmpRes takes the value of the first configuration item, ordered
            // by key, that matches the order's day difference between picked_at and
            // falling_rock_risks_issue. That value is passed as the format to
            // fnc_pick_ticket_print_date. In the final test, = binds tighter than NOT and OR. With
            // the flag true, it passes when the day difference to deliveredAt is at most the
            // limit. With a limit of 3, a difference of 2 gives TRUE and 4 gives FALSE.
            migrationBuilder.Sql(
                @"
CREATE OR REPLACE FUNCTION fnc_validate_delivery_date(orderNumber NUMERIC, jobNumber NUMERIC, serviceCenterId INT,
                                                  deliveredAt TIMESTAMP) RETURNS BOOLEAN
    LANGUAGE plpgsql
AS
$$
DECLARE
    maxExpireTicketsAtConfigValue    TEXT;
    maxExpireTicketsAtConfigValueAsInt INT;
    minPickedAt                      TIMESTAMP;
    hardRestrictByExpireDate         BOOLEAN;
    tmpRes                           TEXT;
    finish                           BOOLEAN;
BEGIN
    SELECT INTO hardRestrictByExpireDate value
    FROM configuration_items
    WHERE key = 'HARD_RESTRICT_BY_EXPIRE_DATE';

    SELECT INTO maxExpireTicketsAtConfigValue service_centers.metadata ->> 'MAX_EXPIRE_PICK_TICKETS_IN_DAYS'
    FROM service_centers
    WHERE id = serviceCenterId;

    IF maxExpireTicketsAtConfigValue IS NULL THEN
        SELECT INTO finish x.can_finish
        FROM (
                 SELECT (
                            CASE
                                WHEN NOT hardRestrictByExpireDate THEN 'TRUE'
                                ELSE 'FALSE'
                                END
                            )::BOOLEAN can_finish
             ) x;
    ELSE
        SELECT INTO maxExpireTicketsAtConfigValueAsInt maxExpireTicketsAtConfigValue::int;
        SELECT INTO tmpRes x.value
        FROM (
                 SELECT configuration_items.value::int, configuration_items.key AS kind
                 FROM configuration_items
                 WHERE fnc_input_contains(
                                   (SELECT fnc_get_difference_between_dates(picked_at, falling_rock_risks_issue, 'day')::VARCHAR
                                    FROM orders
                                    WHERE number = orderNumber),
                                   configuration_items.key)
                 ORDER BY configuration_items.key
                 LIMIT 1
             ) x;
        SELECT INTO minPickedAt fnc_pick_ticket_print_date(tmpRes::VARCHAR, jobNumber, orders.picked_at)
        FROM orders
                 INNER JOIN jobs ON orders.number = jobs.number
        WHERE orders.number = orderNumber
          AND orders.service_center = serviceCenterId
          AND jobs.job = jobNumber;
        
        SELECT INTO finish x.can_finish
        FROM (
                 SELECT (
                            CASE
                                WHEN NOT hardRestrictByExpireDate OR (maxExpireTicketsAtConfigValueAsInt:: int <
                                      (SELECT fnc_get_difference_between_dates(
                                                      deliveredAt,
                                                      minPickedAt,
                                                      'day')::VARCHAR)::int) =
                                     CASE
                                         WHEN hardRestrictByExpireDate IS TRUE THEN
                                             FALSE
                                         ELSE
                                             TRUE
                                         END
                                    THEN 'TRUE'
                                ELSE 'FALSE'
                                END
                            ) can_finish
             ) x;
    END IF;
    
    RETURN finish;
END;
$$;
");
            // Stops at the first job whose check is FALSE. Otherwise it returns the last job's
            // result, so a NULL from the final job or an order with no jobs yields NULL rather
            // than TRUE.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION fnc_validate_delivery_date_for_bulk(orderNumber NUMERIC, serviceCenterId INT,
                                                           deliveredAt TIMESTAMP) RETURNS BOOLEAN AS
$func$
DECLARE
    jobNumber RECORD;
    res       BOOLEAN;
BEGIN
    FOR jobNumber IN SELECT job FROM jobs WHERE number = orderNumber
        LOOP
            SELECT INTO res fnc_validate_delivery_date(orderNumber, jobNumber.job, serviceCenterId, deliveredAt);

            IF res = FALSE THEN
                RETURN res;
            END IF;
        END LOOP;

    RETURN res;
END
$func$  LANGUAGE plpgsql;
");
            // The parameter is qualified with the function name because the unqualified name
            // number would be ambiguous with the number columns in the queried tables. Any '0231'
            // visit_details row for the order skips all checks. Otherwise it returns FALSE on the
            // first FALSE job result. NULL results and orders with no jobs end in TRUE.
            migrationBuilder.Sql(
                @"
CREATE OR REPLACE FUNCTION fnc_validate_delivery_date_for_delivery_confirmation(number NUMERIC, serviceCenterId INT,
                                                                            deliveredAt timestamp) RETURNS boolean AS
$func$
DECLARE
    tmpRes BOOLEAN;
    tmpJob RECORD;
BEGIN
    IF NOT EXISTS(SELECT scan_date FROM visit_details WHERE order_number = fnc_validate_delivery_date_for_delivery_confirmation.number AND code = '0231') THEN
        FOR tmpJob IN SELECT job FROM jobs WHERE jobs.number = fnc_validate_delivery_date_for_delivery_confirmation.number
            LOOP
                SELECT INTO tmpRes fnc_validate_delivery_date(fnc_validate_delivery_date_for_delivery_confirmation.number, tmpJob.job, serviceCenterId, deliveredAt);

                IF tmpRes = FALSE THEN
                    RETURN FALSE;
                END IF;
            END LOOP;
    END IF;

    RETURN TRUE;
END
$func$  LANGUAGE plpgsql;
");
        }

        /// <summary>
        /// Issues no SQL, so rolling back leaves the functions created by Up in the database.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
