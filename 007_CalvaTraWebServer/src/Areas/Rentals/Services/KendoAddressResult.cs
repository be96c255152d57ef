/*
 * Plain data holder for an address result: customer code, name, two address lines, town, state,
 * postal code and two phone numbers, all as strings. It has no behavior, and nothing in this file
 * reads or writes these properties.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Sales.Rentals.Repositories;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Areas.Rentals.Models;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using NLog;
using System.Transactions;

namespace CalvaTra.WebServer.Areas.Rentals.Services
{
    public class KendoAddressResult
    {
        public string CustomerCode { get; set; }

        public string Name { get; set; }

        public string Line1 { get; set; }

        public string Line2 { get; set; }

        public string Town { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
    }

}
