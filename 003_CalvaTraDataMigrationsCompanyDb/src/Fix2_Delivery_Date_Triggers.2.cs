/*
 * Recreates a PostgreSQL row trigger on Shp_Shipment_Lines that widens the owning Shp_Shipment's
 * minimum and maximum promised delivery dates whenever a line's Delivery_Date is inserted or
 * updated. Shipments with rows in Shp_Shipment_Journal are skipped.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211022130158_Fix2_Delivery_Date_Triggers")]
    public partial class Fix2_Delivery_Date_Triggers : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The trigger is dropped before its function because it depends on the function, and
            // IF EXISTS lets this run when neither exists.
            migrationBuilder.Sql(@"
        drop trigger if exists shp__sh_dl_del_dat on ""Shp_Shipment_Lines"" ;
        drop function if exists fnc__shp__sh_dl_del_dat() ;
    ");

            // Dates only widen the range: a line dated day 3 against day 5 to day 9 gives day 3 to
            // day 9. A null line date leaves the range unchanged, since least and greatest ignore
            // nulls.
            migrationBuilder.Sql(@"
CREATE FUNCTION fnc__shp__sh_dl_del_dat() RETURNS TRIGGER AS $$ 
DECLARE 
	v_shipment_code TEXT; 
	v_delivery_date DATE;
	v_line_number INT; 
Begin 
	v_shipment_code := new.""Shipment_Code"" ; 
	v_delivery_date := new.""Delivery_Date"" ; 
	v_line_number := new.""Line_Number""; 

--do not do anything if the line has been opened from a shipment journal but not saved

if  not exists (select 1 from ""Shp_Shipment_Journal"" where ""Shipment_Code"" = v_shipment_code) then 
    Update ""Shp_Shipment"" set 
    	""Minimum_Promised_Delivery_Date"" = coalesce(least(v_delivery_date, ""sh"".""Minimum_Promised_Delivery_Date""), v_delivery_date) , 
    	""Maximum_Promised_Delivery_Date"" = coalesce(greatest(v_delivery_date, ""sh"".""Maximum_Promised_Delivery_Date""), v_delivery_date) 
    FROM 
    (
    	SELECT * 
    	from ""Shp_Shipment"" 
    where ""Shipment_Code"" = v_shipment_code
    )""sh""
    where ""Shp_Shipment"".""Shipment_Code"" = v_shipment_code; 
end if;

RETURN NEW;
    
END; 
  $$LANGUAGE plpgsql;
");
            // An UPDATE fires this only when its SET list names Delivery_Date.
            migrationBuilder.Sql(@" CREATE TRIGGER shp__sh_dl_del_dat 
    AFTER INSERT OR UPDATE of ""Delivery_Date""
    on ""Shp_Shipment_Lines""
    FOR EACH ROW
	EXECUTE PROCEDURE fnc__shp__sh_dl_del_dat();"
            );

        }
    }
}
