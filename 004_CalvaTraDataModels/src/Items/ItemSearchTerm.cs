/*
 * Search criteria for items: it takes everything from BaseSearchModel with string as the type
 * argument and adds no members.
 */
using CalvaTra.DataModels.BaseModels;
using CalvaTra.DataModels.PurchaseOrders;
using CalvaTra.DataModels.SalesOrders;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalvaTra.DataModels.Items
{
    public class ItemSearchTerm : BaseSearchModel<string>
    {
    }
}
