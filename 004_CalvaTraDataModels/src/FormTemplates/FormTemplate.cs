/*
 * A form template keeps its fields in Schema and the tables it may serve in ValidTables, an enum
 * whose only member is Item.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.FormTemplates.JsonModels;

namespace CalvaTra.DataModels.FormTemplates
{
    public class FormTemplate : BaseNamedModel
    {
        public string? Id { get; set; }
        public List<FieldDefinition> Schema { get; set; }
        public List<ValidTables> ValidTables { get; set; }
    }

    public enum ValidTables
    {
        Item
    }
}
