/*
 * Carries a serial number record to validation as flat nullable properties, with no logic of its
 * own. Id, ItemId and SerialNum are separate strings, so the serial's own key and its printed
 * number can differ. Most columns are untyped numbered string fields. Only CostAmount and
 * SellPrice are decimals.
 */
namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A serial number as its validators see it. Every field is nullable, so a rule can test for
    /// absence.
    /// </summary>
    public class SerialNumberValidate : IValidatableModel
    {
        public string? Id { get; set; }
        public string? ItemId { get; set; }
        public string? SerialNum { get; set; }
        public string? Location { get; set; }
        /// <summary>
        /// The numbered fields have no Field1, Field5 or Field6. These gaps fall where Location,
        /// CostAmount and SellPrice appear in the list, so code that maps columns by number must
        /// treat those positions apart.
        /// </summary>
        public string? Field2 { get; set; }
        public string? Field3 { get; set; }
        public string? Field4 { get; set; }
        /// <summary>
        /// Both values are decimal?, and C# compares nullable values as false when either side is
        /// null. With CostAmount 10 and SellPrice null, the test SellPrice &lt; CostAmount is
        /// false. A missing price therefore passes such a check unless a rule tests for null first.
        /// </summary>
        public decimal? CostAmount { get; set; }
        public decimal? SellPrice { get; set; }
        /// <summary>
        /// Field7 through Field59 are plain strings. Any format or meaning for them comes from the
        /// validators.
        /// </summary>
        public string? Field7 { get; set; }
        public string? Field8 { get; set; }
        public string? Field9 { get; set; }
        public string? Field10 { get; set; }
        public string? Field11 { get; set; }
        public string? Field12 { get; set; }
        public string? Field13 { get; set; }
        public string? Field14 { get; set; }
        public string? Field15 { get; set; }
        public string? Field16 { get; set; }
        public string? Field17 { get; set; }
        public string? Field18 { get; set; }
        public string? Field19 { get; set; }
        public string? Field20 { get; set; }
        public string? Field21 { get; set; }
        public string? Field22 { get; set; }
        public string? Field23 { get; set; }
        public string? Field24 { get; set; }
        public string? Field25 { get; set; }
        public string? Field26 { get; set; }
        public string? Field27 { get; set; }
        public string? Field28 { get; set; }
        public string? Field29 { get; set; }
        public string? Field30 { get; set; }
        public string? Field31 { get; set; }
        public string? Field32 { get; set; }
        public string? Field33 { get; set; }
        public string? Field34 { get; set; }
        public string? Field35 { get; set; }
        public string? Field36 { get; set; }
        public string? Field37 { get; set; }
        public string? Field38 { get; set; }
        public string? Field39 { get; set; }
        public string? Field40 { get; set; }
        public string? Field41 { get; set; }
        public string? Field42 { get; set; }
        public string? Field43 { get; set; }
        public string? Field44 { get; set; }
        public string? Field45 { get; set; }
        public string? Field46 { get; set; }
        public string? Field47 { get; set; }
        public string? Field48 { get; set; }
        public string? Field49 { get; set; }
        public string? Field50 { get; set; }
        public string? Field51 { get; set; }
        public string? Field52 { get; set; }
        public string? Field53 { get; set; }
        public string? Field54 { get; set; }
        public string? Field55 { get; set; }
        public string? Field56 { get; set; }
        public string? Field57 { get; set; }
        public string? Field58 { get; set; }
        public string? Field59 { get; set; }
    }
}
