using System.Threading.Tasks;

namespace CalvaTra.API.ECommerce
{
    /// <summary>
    /// A web store the program keeps its items in step with.
    /// </summary>
    public interface IECommerceService
    {
        static IFeatureDescriptor FeatureDescriptor => new FeatureDescriptor(
            "ecommerce",
            "E-Commerce",
            "Keep web stores up to date with items as they change.",
            "E-Commerce",
            true
        );

        Task PushItemUpdateToWebStore(string id, string companyId);
    }
}
