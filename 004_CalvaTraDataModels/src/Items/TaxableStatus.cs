/*
 * Each member's value is its letter's code, so (char)TaxableStatus.Exempt is 'E'.
 */
namespace CalvaTra.DataModels.Items
{
    public enum TaxableStatus
    {
        Taxable = 'T',
        Exempt = 'E',
        Manual = 'M',
        SalesTaxOnPurchases = 'P',
        SometimesTaxable = 'S',
        UseTaxItem = 'U',
        SalesTaxItem = 'X'
    }
}
