/*
 * Holds an invoice id with its latitude and longitude stored as strings.
 */
namespace CalvaTra.Core.Modules.Sales.Invoices.Entities
{

    public class InvoiceEntityDTO

    {
        public long Id {get;set;}
       
        public string Lattitude {get;set;}
        public string Longitude {get;set;}      
    }
}
