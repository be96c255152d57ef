/*
 * Page model for the dispatcher page; its GET handler does nothing.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace CalvaTra.WebServer.Areas.Rentals.Pages.Tasks
{
    public class DispatcherModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
