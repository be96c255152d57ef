/*
 * Declares two data holders, one for SMS messages with a phone number and one for a data string
 * with a log id, and a rentals-area API controller that fetches a rental by number through the
 * injected service and returns it as JSON.
 */
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Areas.Rentals.Services;
using Hangfire;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.WebServer.Areas.Rentals.Controllers
{
    public class ResponseMessage
    {
        public List<SMSMessage> Messages { get; set; }
        public string OurPhone { get; set; }
    }

    public class NewImage
    {
        public string Data { get; set; }
        public string LogId { get; set; }
    }

    /// <summary>
    /// Only requests authenticated with the LegacyServer scheme reach these actions.
    /// </summary>
    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "LegacyServer")]
    public class InvoicingController : ControllerBase
    {
        private RentalsService service;

        public InvoicingController(RentalsService service)
        {
            this.service = service;
        }        

        /// <summary>
        /// rentalNumber is bound from the route as a long, so fromNumber/1234 passes 1234.
        /// </summary>
        [HttpGet("fromNumber/{rentalNumber}")]
        public async Task<IActionResult> GetRental(long rentalNumber)
        {
            var dto = await service.GetByNumberAsync(rentalNumber);
            return new JsonResult(dto);
        }       

    }
}
