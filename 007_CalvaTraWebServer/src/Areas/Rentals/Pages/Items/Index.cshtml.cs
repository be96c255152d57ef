/*
 * Page model for a rentals items page; its GET handler receives an item id.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.Items
{
    public class IndexModel : PageModel
    {
        public void OnGet(string itemId)
        {

        }
    }
}
