/*
 * One field of a form template's Schema, carrying only its Name.
 */
namespace CalvaTra.DataModels.FormTemplates.JsonModels
{
    public class FieldDefinition
    {
        public string? Name { get; set; }
    }
}
