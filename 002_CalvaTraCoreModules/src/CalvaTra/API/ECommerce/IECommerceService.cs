using System.Threading.Tasks;

namespace CalvaTra.API.ECommerce
{
    /// <summary>
    /// A web store the program keeps its items in step with.
    /// </summary>
    public interface IECommerceService
    {
        Task PushItemUpdateToWebStore(string id, string companyId);
    }
}
