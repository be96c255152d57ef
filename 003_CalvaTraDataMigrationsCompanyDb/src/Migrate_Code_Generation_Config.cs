/*
 * Seeds code-generation settings into the configurations table for five record kinds: Vendor,
 * Customer, Name, Employee and Salesperson. Each row's value is a JSON object built in SQL,
 * holding a disabled flag and one or two rule sets keyed company and individual; each rule set
 * gives padding, a format, split characters, a cut-off character, words to ignore and characters
 * to remove. Where system_setup holds a format column for a kind, that value is copied in. Down
 * removes the same five rows by the keys Up wrote, so the pair can be applied and reverted by EF
 * Core's migration runner.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220729170629_Migrate_Code_Generation_Config")]
    public partial class Migrate_Code_Generation_Config : Migration
    {
        /// <summary>
        /// Runs one multi-row INSERT, so the five rows are added together or, if any row fails,
        /// none of them are.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Vendor, Customer and Name get both company and individual rule sets; Employee and
            // Salesperson get only individual. Each format comes from a scalar subquery wrapped in
            // coalesce: if system_setup has no matching row, or the column is null, the literal
            // fallback is stored instead. Salesperson has no subquery and always gets the literal.
            // In SQL, '''' is a string holding one apostrophe, so remove_characters lists an
            // asterisk and an apostrophe. The verbatim C# string leaves single quotes untouched,
            // so no C# escaping applies. The false argument keeps the statement inside the
            // migration's transaction.
            migrationBuilder.Sql(@"INSERT INTO configurations (id, added, updated, module, namespace, key, value)
VALUES ('', current_timestamp, current_timestamp, 'system_config', 'code_generation', 'Vendor', 
    json_build_object(
        'disabled', false,
        'company', json_build_object(
            'pad', true,
            'format', coalesce((SELECT vendor_company_id_format from system_setup ss where ss.id = '#'), '321'),
            'split_on', json_build_array(',', ' '),
            'ignore_after', '&',
            'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
            'remove_characters', json_build_array('*', '''')
        ),
        'individual', json_build_object(
            'pad', true,
            'format', coalesce((SELECT vendor_person_id_format from system_setup ss where ss.id = '#'), '321'),
            'split_on', json_build_array(',', ' '),
            'ignore_after', '&',
            'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
            'remove_characters', json_build_array('*', '''')
        )
    )
),
('', current_timestamp, current_timestamp, 'system_config', 'code_generation', 'Customer',
    json_build_object(
        'disabled', false,
        'company', json_build_object(
            'pad', true,
            'format', coalesce((SELECT customer_company_id_format from system_setup ss where ss.id = '#'), '321'),
            'split_on', json_build_array(',', ' '),
            'ignore_after', '&',
            'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
            'remove_characters', json_build_array('*', '''')
        ),
        'individual', json_build_object(
                'pad', true,
                'format', coalesce((SELECT customer_person_id_format from system_setup ss where ss.id = '#'), '321'),
                'split_on', json_build_array(',', ' '),
                'ignore_after', '&',
                'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
                'remove_characters', json_build_array('*', '''')
            )
        )
),
('', current_timestamp, current_timestamp, 'system_config', 'code_generation', 'Name',
    json_build_object(
        'disabled', false,
        'company', json_build_object(
            'pad', true,
            'format', coalesce((SELECT name_company_id_format from system_setup ss where ss.id = '#'), '321'),
            'split_on', json_build_array(',', ' '),
            'ignore_after', '&',
            'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
            'remove_characters', json_build_array('*', '''')
        ),
        'individual', json_build_object(
            'pad', true,
            'format', coalesce((SELECT name_person_id_format from system_setup ss where ss.id = '#'), '321'),
            'split_on', json_build_array(',', ' '),
            'ignore_after', '&',
            'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
            'remove_characters', json_build_array('*', '''')
        )
    )
),
('', current_timestamp, current_timestamp, 'system_config', 'code_generation', 'Employee',
    json_build_object(
        'disabled', false,
        'individual', json_build_object(
            'pad', true,
            'format', coalesce((SELECT employee_id_format from system_setup ss where ss.id = '#'), '321'),
            'split_on', json_build_array(',', ' '),
            'ignore_after', '&',
            'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
            'remove_characters', json_build_array('*', '''')
        )
    )
),
('', current_timestamp, current_timestamp, 'system_config', 'code_generation', 'Salesperson',
    json_build_object(
        'disabled', false,
        'individual', json_build_object(
            'pad', true,
            'format', '321',
            'split_on', json_build_array(',', ' '),
            'ignore_after', '&',
            'ignore_words', json_build_array('of','M/Mr','Mr','Mrs','Ms','Miss','Sgt','the','Pastor','Rev','Bro','Brother','or','Cpt','Min','Major','SSG','for','Dr','Doctor','Att','Attn', 'Attention','and'),
            'remove_characters', json_build_array('*', '''')
        )
    )
)", false);
        }

        /// <summary>
        /// Reverts Up by deleting the seeded rows; no copied format values are written back
        /// anywhere.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Matches on id, module, namespace and key together, so configuration rows under other
            // ids, modules or namespaces stay. If the rows are already gone, the DELETE removes
            // nothing and does not fail.
            migrationBuilder.Sql(@"DELETE FROM configurations WHERE id = '' AND module = 'system_config' AND namespace = 'code_generation' AND key IN ('Vendor', 'Customer', 'Name', 'Employee', 'Salesperson')", false);
        }
    }
}
