/*
 * Reverts the search indexing migration by restoring the older trigger-based search setup and
 * removing the search-schema queue. Six per-entity search-terms tables move from the "search"
 * schema back to "public". PL/pgSQL functions are recreated that build a lowercased search string
 * for a row and upsert it into the matching table. Existing search triggers, including those on
 * invoice and work order tables and on the queue, are dropped, and BEFORE triggers wired to the
 * recreated functions are created on six tables. Last, the search-schema functions, the invoice
 * and work order term tables and the queue table are dropped.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Search_Indexing : Migration
    {
        /// <summary>
        /// The steps run in this order. The renames come first so that the unqualified table names
        /// in the recreated SQL match tables now in public, given a search path that includes
        /// public.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // RenameTable keeps each table's name and changes only its schema, from search to
            // public, so existing term rows stay in place.
            migrationBuilder.RenameTable("zip_code_search_terms", "search", "zip_code_search_terms", "public");
            migrationBuilder.RenameTable("vendor_search_terms", "search", "vendor_search_terms", "public");
            migrationBuilder.RenameTable("salesperson_search_terms", "search", "salesperson_search_terms", "public");
            migrationBuilder.RenameTable("name_search_terms", "search", "name_search_terms", "public");
            migrationBuilder.RenameTable("employee_search_terms", "search", "employee_search_terms", "public");
            migrationBuilder.RenameTable("customer_search_terms", "search", "customer_search_terms", "public");
            // Each compile function joins the row's columns with spaces, turning nulls into empty
            // strings with COALESCE. It then collapses whitespace runs to one space and lowercases
            // the result. For example, a zip_code row with id '12345', city 'Oak  Hill', state
            // 'OH', a null country and county 'Ada' gives '12345 oak hill oh ada'. Phone and fax
            // values appear twice, raw and with parentheses and hyphens stripped, so
            // '(555)123-4567' also adds '5551234567'. All but the salesperson and zip code
            // functions append the stored zip_code_search_terms text for the row's zip, or nothing
            // when there is none.
            migrationBuilder.Sql(@"
CREATE FUNCTION compile_zip_code_search_terms(z zip_code) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    z.id || ' ' ||
    COALESCE(z.city, '') || ' ' ||
    COALESCE(z.state, '') || ' ' ||
    COALESCE(z.country, '') || ' ' ||
    COALESCE(z.county, ''), '\s+', ' ', 'g'));
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_customer_search_terms(c customer) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    c.id || ' ' ||
    COALESCE(c.name, '') || ' ' ||
    COALESCE(c.attention, '') || ' ' ||
    COALESCE(c.street_address, '') || ' ' ||
    COALESCE(c.zip_code_id, '') || ' ' ||
    COALESCE(c.zip_ext, '') || ' ' ||
    COALESCE(c.email, '') || ' ' ||
    COALESCE(c.office_phone, '') || ' ' || regexp_replace(COALESCE(c.office_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.print_code, '') || ' ' ||
    COALESCE(c.message1, '') || ' ' ||
    COALESCE(c.message2, '') || ' ' ||
    COALESCE(c.message3, '') || ' ' ||
    COALESCE(c.alert, '') || ' ' ||
    COALESCE(c.contact_person, '') || ' ' ||
    COALESCE(c.home_phone, '') || ' ' || regexp_replace(COALESCE(c.home_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.fax, '') || ' ' || regexp_replace(COALESCE(c.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.secondary_address, '') || ' ' ||
    COALESCE(c.ship_address2, '') || ' ' ||
    COALESCE(c.ship_address3, '') || ' ' ||
    COALESCE(c.ship_address4, ''), '\s+', ' ', 'g')) || ' ' ||
    COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = c.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_vendor_search_terms(v vendor) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    v.id || ' ' ||
    COALESCE(v.name, '') || ' ' ||
    COALESCE(v.attention, '') || ' ' ||
    COALESCE(v.street_address, '') || ' ' ||
    COALESCE(v.zip_code_id, '') || ' ' ||
    COALESCE(v.zip_ext, '') || ' ' ||
    COALESCE(v.email, '') || ' ' ||
    COALESCE(v.phone, '') || ' ' || regexp_replace(COALESCE(v.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.print_code, '') || ' ' ||
    COALESCE(v.fed_id, '') || ' ' ||
    COALESCE(v.fica_id, '') || ' ' ||
    COALESCE(v.salesperson, '') || ' ' ||
    COALESCE(v.salesperson_phone, '') || ' ' || regexp_replace(COALESCE(v.salesperson_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.fax, '') || ' ' || regexp_replace(COALESCE(v.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.salesperson_fax, '') || ' ' || regexp_replace(COALESCE(v.salesperson_fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.remark, '') || ' ' ||
    COALESCE(v.secondary_address, '') || ' ' ||
    COALESCE(v.salutation, '') || ' ' ||
    COALESCE(v.last, '') || ' ' ||
    COALESCE(v.first, '') || ' ' ||
    COALESCE(v.middle, '') || ' ' ||
    COALESCE(v.township, '') || ' ' ||
    COALESCE(v.county, ''), '\s+', ' ', 'g')) || ' ' ||
    COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = v.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_employee_search_terms(e employee) RETURNS text AS $$
BEGIN
return LOWER(regexp_replace(
  e.id || ' ' ||
  COALESCE(e.name, '') || ' ' ||
  COALESCE(e.attention, '') || ' ' ||
  COALESCE(e.street_address, '') || ' ' ||
  COALESCE(e.zip_code_id, '') || ' ' ||
  COALESCE(e.zip_ext, '') || ' ' ||
  COALESCE(e.email, '') || ' ' ||
  COALESCE(e.phone, '') || ' ' || regexp_replace(COALESCE(e.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(e.ss, '') || ' ' ||
  COALESCE(e.drivers_license_id, '') || ' ' ||
  COALESCE(e.workman_comp_id, ''), '\s+', ' ', 'g')) || ' ' ||
  COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = e.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION compile_name_search_terms(n public.name) RETURNS text AS $$
BEGIN
return LOWER(regexp_replace(
  n.id || ' ' ||
  COALESCE(n.full_name, '') || ' ' ||
  COALESCE(n.attention, '') || ' ' ||
  COALESCE(n.street_address, '') || ' ' ||
  COALESCE(n.zip_code_id, '') || ' ' ||
  COALESCE(n.zip_ext, '') || ' ' ||
  COALESCE(n.email, '') || ' ' ||
  COALESCE(n.phone, '') || ' ' || regexp_replace(COALESCE(n.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(n.print_code, '') || ' ' ||
  COALESCE(n.title, '') || ' ' ||
  COALESCE(n.greeting_name, '') || ' ' ||
  COALESCE(n.comment, '') || ' ' ||
  COALESCE(n.fax, '') || ' ' || regexp_replace(COALESCE(n.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(n.contact_person, '') || ' ' ||
  COALESCE(n.fed_id, '') || ' ' ||
  COALESCE(n.secondary_address, ''), '\s+', ' ', 'g')) || ' ' ||
  COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = n.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION compile_salesperson_search_terms(s salesperson) RETURNS text AS $$
BEGIN
    return LOWER(regexp_replace(
        s.id || ' ' ||
        COALESCE(s.name, '') || ' ' ||
        COALESCE(s.phone, '') || ' ' ||
        COALESCE(s.extension, ''), '\s+', ' ', 'g'));
END
$$ LANGUAGE plpgsql;
");
            // On DELETE each trigger function removes the matching search row and returns OLD so
            // the delete proceeds. On insert or update it compiles terms from NEW and upserts
            // them. ON CONFLICT on the primary-key constraint overwrites an existing row for that
            // id instead of raising a duplicate-key error. Returning NEW lets the base row be
            // written unchanged. Since these run before the write, the compiled terms reflect the
            // values about to be stored.
            migrationBuilder.Sql(@"
CREATE FUNCTION customer_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM customer_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO customer_search_terms(id, terms) 
      VALUES (NEW.id, compile_customer_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_customer_search_terms
    DO
      UPDATE SET terms = compile_customer_search_terms(NEW)
      WHERE customer_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION vendor_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM vendor_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO vendor_search_terms(id, terms) 
      VALUES (NEW.id, compile_vendor_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_vendor_search_terms
    DO
      UPDATE SET terms = compile_vendor_search_terms(NEW)
      WHERE vendor_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION employee_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM employee_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO employee_search_terms(id, terms) 
      VALUES (NEW.id, compile_employee_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_employee_search_terms
    DO
      UPDATE SET terms = compile_employee_search_terms(NEW)
      WHERE employee_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION name_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM name_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO name_search_terms(id, terms) 
      VALUES (NEW.id, compile_name_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_name_search_terms
    DO
      UPDATE SET terms = compile_name_search_terms(NEW)
      WHERE name_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE FUNCTION zip_code_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM zip_code_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO zip_code_search_terms(id, terms) 
      VALUES (NEW.id, compile_zip_code_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_zip_code_search_terms
    DO
      UPDATE SET terms = compile_zip_code_search_terms(NEW)
      WHERE zip_code_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION salesperson_search_update() RETURNS trigger AS $$
BEGIN
    IF (TG_OP = 'DELETE') THEN
        DELETE FROM salesperson_search_terms WHERE id = OLD.id;
        RETURN OLD;
    ELSE
        INSERT INTO salesperson_search_terms(id, terms)
        VALUES (NEW.id, compile_salesperson_search_terms(NEW))
        ON CONFLICT ON CONSTRAINT pk_salesperson_search_terms
            DO
                UPDATE SET terms = compile_salesperson_search_terms(NEW)
        WHERE salesperson_search_terms.id = NEW.id;
    END IF;
    RETURN NEW;

END
$$ LANGUAGE plpgsql;
");
            // Triggers with these names must be gone before the CREATE TRIGGER block below,
            // because creating a trigger whose name already exists on the table fails.
            migrationBuilder.Sql(@"DROP TRIGGER customer_search_update_trigger ON customer;");
            migrationBuilder.Sql(@"DROP TRIGGER vendor_search_update_trigger ON vendor;");
            migrationBuilder.Sql(@"DROP TRIGGER employee_search_update_trigger ON employee;");
            migrationBuilder.Sql(@"DROP TRIGGER name_search_update_trigger ON name;");
            migrationBuilder.Sql(@"DROP TRIGGER zip_code_search_update_trigger ON zip_code;");
            migrationBuilder.Sql(@"DROP TRIGGER salesperson_search_update_trigger ON salesperson;");
            // The invoice and work order triggers get no replacement below, so after this step
            // those tables have no search trigger.
            migrationBuilder.Sql(@"DROP TRIGGER invoice_search_update_trigger ON invoice;");
            migrationBuilder.Sql(@"DROP TRIGGER invoice_detail_search_update_trigger ON invoice_detail;");
            migrationBuilder.Sql(@"DROP TRIGGER work_order_search_update_trigger ON work_order;");
            migrationBuilder.Sql(@"DROP TRIGGER work_order_detail_search_update_trigger ON work_order_detail;");
            // This trigger lives on the queue table in the search schema. Dropping triggers before
            // the DROP FUNCTION calls matters: PostgreSQL refuses to drop a function, without
            // CASCADE, while a trigger still depends on it.
            migrationBuilder.Sql(@"DROP TRIGGER search_queue_insert_trigger ON search.search_queue;");
            // Each trigger fires before every inserted, updated or deleted row on its table, so
            // the search-terms row changes in the same statement as the base row. A zip_code
            // change refreshes only zip_code_search_terms. Customer, vendor, employee and name
            // rows keep the zip terms copied when they were last written.
            migrationBuilder.Sql(@"
CREATE TRIGGER customer_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON customer FOR EACH ROW EXECUTE FUNCTION customer_search_update();

CREATE TRIGGER vendor_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON vendor FOR EACH ROW EXECUTE FUNCTION vendor_search_update();

CREATE TRIGGER employee_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON employee FOR EACH ROW EXECUTE FUNCTION employee_search_update();

CREATE TRIGGER name_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON name FOR EACH ROW EXECUTE FUNCTION name_search_update();

CREATE TRIGGER zip_code_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON zip_code FOR EACH ROW EXECUTE FUNCTION zip_code_search_update();

CREATE TRIGGER salesperson_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON salesperson FOR EACH ROW EXECUTE FUNCTION salesperson_search_update();
");
            // These drops carry no CASCADE, so they succeed only after the triggers above that
            // could depend on them are gone.
            migrationBuilder.Sql(@"DROP FUNCTION search.search_index_notification();");
            migrationBuilder.Sql(@"DROP FUNCTION search.search_queue_push();");
            // The invoice and work order term tables are removed from the search schema. No
            // trigger recreated above refers to them.
            migrationBuilder.DropTable("invoice_search_terms", "search");
            migrationBuilder.DropTable("work_order_search_terms", "search");
            // The queue table goes last, after its insert trigger and the search-schema functions
            // have already been dropped.
            migrationBuilder.DropTable("search_queue", "search");
        }
    }
}
