/*
 * Input for adding or updating a form template. Every property starts as an empty string or an
 * empty list, so an omitted value is empty rather than null.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.DataModels.FormTemplates.JsonModels;

namespace CalvaTra.WebServer.Modules.Configuration.FormTemplates.Inputs
{
    public class FormTemplateInput
    {
        /// <summary>
        /// Adding ignores this value and assigns a new GUID; updating uses it to find the template.
        /// </summary>
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public List<FieldDefinition> Schema { get; set; } = new List<FieldDefinition>();
        public List<ValidTables> ValidTables { get; set; } = new List<ValidTables>();
    }
}
