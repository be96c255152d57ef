/*
 * Answers the dispatcher dashboard's GraphQL queries with counts drawn from the rental, work order
 * and invoice date tables. Each resolver builds its own context from the injected factory and runs
 * one query per record kind, one after another on that context. It then combines the three results
 * in memory into a single figure per status, item or day. Status counting and the per-day history
 * filters come from helper and extension methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Rentals;
using CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models;
using CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models.Statistics;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL
{
	/// <summary>
	/// Adds its resolvers as fields on the root Query type. Every field needs the
	/// "Sales.Dispatcher.View" policy.
	/// </summary>
	[ExtendObjectType(OperationTypeNames.Query)]
	public sealed class DispatcherDashboardQueries
	{
		/// <summary>
		/// Counts loads by status across all three record kinds for the window from startDate to
		/// endDate. Each kind is turned into its own LoadsStatuses, and the four totals are then
		/// added field by field.
		/// </summary>
		[UseFiltering]
		[UseSorting]
		[Authorize(Policy = "Sales.Dispatcher.View")]
		public async Task<LoadsStatuses> DispatchingLoadsStatuses([Service] IDbContextFactory<CompanyDbContext> contextFactory, DateTime startDate, DateTime endDate) {
			var context = contextFactory.CreateDbContext();
			// A date row matches when its start date or end date falls inside the window. The
			// Include chain loads each record's shipments, loads and logs so that Helpers.GetCount
			// can read them after the query. Records are projected from date rows, so a record
			// reached through two matching rows is in the list twice.
			var rentals = await context.RentalDates.Where(r => (r.StartDate.Date >= startDate && r.StartDate.Date <= endDate) || (r.EndDate.Date <= endDate && r.EndDate.Date >= startDate) || (r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)) // @formatter:off
			                                       .Include(d => d.Record).ThenInclude(r => r.Shipments)
			                                       .ThenInclude(d => d.Shipment).ThenInclude(d => d.Load)
			                                       .ThenInclude(d => d.Logs).Select(d => d.Record).ToListAsync();
			var rentalStatuses = new LoadsStatuses {
				Loaded        = Helpers.GetCount(rentals, "Loaded"),
				TruckAssigned	= Helpers.GetCount(rentals, "TruckAssigned", "DriverAssigned"),
				Delivered     = Helpers.GetCount(rentals, "Delivered"),
				Unassigned    = rentals.Count(r => r.Shipments.Count == 0),
			};
			var workOrders = await context.WorkOrderDates.Where(r => (r.StartDate.Date >= startDate && r.StartDate.Date <= endDate) || (r.EndDate.Date <= endDate && r.EndDate.Date >= startDate) || (r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)) // @formatter:off
			                                .Include(d => d.Record).ThenInclude(r => r.Shipments)
			                                .ThenInclude(d => d.Shipment).ThenInclude(d => d.Load)
			                                .ThenInclude(d => d.Logs).Select(d => d.Record).ToListAsync();
			var workOrderStatuses = new LoadsStatuses {
				Loaded        = Helpers.GetCount(workOrders, "Loaded"),
				TruckAssigned	= Helpers.GetCount(workOrders, "TruckAssigned"),
				Delivered     = Helpers.GetCount(workOrders, "Delivered"),
				Unassigned    = workOrders.Count(r => r.Shipments.Count == 0),
			};
			var invoices = await context.InvoiceDates.Where(r => (r.StartDate.Date >= startDate && r.StartDate.Date <= endDate) || (r.EndDate.Date <= endDate && r.EndDate.Date >= startDate) || (r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)) // @formatter:off
			                               .Include(d => d.Record).ThenInclude(r => r.Shipments)
			                               .ThenInclude(d => d.Shipment).ThenInclude(d => d.Load)
			                               .ThenInclude(d => d.Logs).Select(d => d.Record).ToListAsync();
			var invoiceStatuses = new LoadsStatuses {
				Loaded        = Helpers.GetCount(invoices, "Loaded"),
				TruckAssigned	= Helpers.GetCount(invoices, "TruckAssigned"),
				Delivered     = Helpers.GetCount(invoices, "Delivered"),
				Unassigned    = invoices.Count(r => r.Shipments.Count == 0),
			};
			return new ()
			       {
				       Loaded        = rentalStatuses.Loaded + workOrderStatuses.Loaded + invoiceStatuses.Loaded,
				       Delivered     = rentalStatuses.Delivered + workOrderStatuses.Delivered + invoiceStatuses.Delivered,
				       TruckAssigned = rentalStatuses.TruckAssigned + workOrderStatuses.TruckAssigned + invoiceStatuses.TruckAssigned,
				       Unassigned    = rentalStatuses.Unassigned + workOrderStatuses.Unassigned + invoiceStatuses.Unassigned,
			       };
		}

		/// <summary>
		/// Ranks equipment by how often its item id appears on the detail lines of records dated in
		/// the window.
		/// </summary>
		[UseFiltering]
		[UseSorting]
		[Authorize(Policy = "Sales.Dispatcher.View")]
		public async Task<List<PopularEquipment>> DispatchingPopularEquipment([Service] IDbContextFactory<CompanyDbContext> contextFactory, DateTime? startDate = null, DateTime? endDate = null) {
			var context = contextFactory.CreateDbContext();

			var rentals = await context.RentalDates.Where(r => (r.StartDate.Date >= startDate && r.StartDate.Date <= endDate) || (r.EndDate.Date <= endDate && r.EndDate.Date >= startDate) || (r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)) // @formatter:off
			                           .Include(d => d.Record).ThenInclude(r => r.Details)
			                           .SelectMany(r => r.Record.Details.Select(d => d.ItemId)).Where(g => !String.IsNullOrEmpty(g)).ToListAsync();
			var workOrders = await context.WorkOrderDates.Where(r => (r.StartDate.Date >= startDate && r.StartDate.Date <= endDate) || (r.EndDate.Date <= endDate && r.EndDate.Date >= startDate) || (r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)) // @formatter:off
			                                .Include(d => d.Record).ThenInclude(r => r.Details)
			                                .SelectMany(r => r.Record.Details.Select(d => d.ItemId)).Where(c => !String.IsNullOrEmpty(c)).ToListAsync();
			// The three id lists are merged into the rentals list, which then holds every kind.
			rentals.AddRange(workOrders);

			var invoices = await context.InvoiceDates.Where(r => (r.StartDate.Date >= startDate && r.StartDate.Date <= endDate) || (r.EndDate.Date <= endDate && r.EndDate.Date >= startDate) || (r.EndDate.Date <= endDate && r.StartDate.Date >= startDate)) // @formatter:off
			                               .Include(d => d.Record).ThenInclude(r => r.Details)
			                               .SelectMany(r => r.Record.Details.Select(d => d.ItemId)).Where(c => !String.IsNullOrEmpty(c)).ToListAsync();
			rentals.AddRange(invoices);

			// Each distinct id becomes one entry whose value is its number of occurrences. For
			// example, ids A, B, A give A with 2 and B with 1. The list is in no particular order;
			// the sorting middleware can order it.
			return rentals.GroupBy(g => g).Select(g => new PopularEquipment { Name = g.Key, Value = g.Count() }).ToList();
		}

		/// <summary>
		/// Builds a seven-row chart, Sunday to Saturday. Each row compares the dispatcher week
		/// containing the date with the period starting 28 days earlier and a week one year back.
		/// The date defaults to the current local time.
		/// </summary>
		[UseFiltering]
		[UseSorting]
		[Authorize(Policy = "Sales.Dispatcher.View")]
		public async Task<List<HistoricLoads>> DispatchingHistoricLoads([Service] IDbContextFactory<CompanyDbContext> contextFactory, DateTime? date = null) {
			var context = contextFactory.CreateDbContext();
			date      ??= DateTime.Now;
			var loads = new List<HistoricLoads>();
			// The week number and its year are the ISO ones for the day after the date, so a
			// Sunday stays in the Sunday-to-Saturday week it starts.
			var week = System.Globalization.ISOWeek.GetWeekOfYear(date.Value.AddDays(1));
			var isoYear = System.Globalization.ISOWeek.GetYear(date.Value.AddDays(1));
			// thisWeek is the Sunday that opens the Sunday-to-Saturday week holding the date.
			var thisWeek = System.Globalization.ISOWeek.ToDateTime(isoYear, week, DayOfWeek.Sunday).AddDays(-7);
			// The same week number one year earlier, or that year's last week when it has fewer
			// weeks, gives the "Year" comparison point.
			var lastYear = System.Globalization.ISOWeek.ToDateTime(isoYear - 1, Math.Min(week, System.Globalization.ISOWeek.GetWeeksInYear(isoYear - 1)), DayOfWeek.Sunday);
			// The per-date extension methods choose the rows for each period. Each period of each
			// kind is a separate query, nine in all.
			var thisWeekRentals = await context.RentalDates.AsQueryable().GetRentalsForDate(thisWeek).ToListAsync();
			// The month comparison starts exactly 28 days before the date, not on a Sunday.
			var lastMonthRentals = await context.RentalDates.AsQueryable().GetRentalsForDate(date.Value.AddDays(-28)).ToListAsync();
			var lastYearRentals = await context.RentalDates.AsQueryable().GetRentalsForDate(lastYear).ToListAsync();
			var thisWeekWorkOrders = await context.WorkOrderDates.AsQueryable().GetWorkOrdersForDate(thisWeek).ToListAsync();
			var lastMonthWorkOrders = await context.WorkOrderDates.AsQueryable().GetWorkOrdersForDate(date.Value.AddDays(-28)).ToListAsync();
			var lastYearWorkOrders = await context.WorkOrderDates.AsQueryable().GetWorkOrdersForDate(lastYear).ToListAsync();
			var thisWeekInvoices = await context.InvoiceDates.AsQueryable().GetInvoicesForDate(thisWeek).ToListAsync();
			var lastMonthInvoices = await context.InvoiceDates.AsQueryable().GetInvoicesForDate(date.Value.AddDays(-28)).ToListAsync();
			var lastYearInvoices = await context.InvoiceDates.AsQueryable().GetInvoicesForDate(lastYear).ToListAsync();
			// GetNames follows the enum's values, so the rows run from Sunday to Saturday. Each
			// label is the first three letters of the day name, such as "Sun".
			foreach (var day in Enum.GetNames(typeof(DayOfWeek)))
				loads.Add(new() {
					Label = day.Substring(0, 3), 
					Day = thisWeekRentals.GetDailyRentals(day) + thisWeekWorkOrders.GetDailyWorkOrders(day) + thisWeekInvoices.GetDailyInvoices(day), 
					Month = lastMonthRentals.GetDailyRentals(day) + lastMonthWorkOrders.GetDailyWorkOrders(day) + lastMonthInvoices.GetDailyInvoices(day), 
					Year = lastYearRentals.GetDailyRentals(day) + lastYearWorkOrders.GetDailyWorkOrders(day) + lastYearInvoices.GetDailyInvoices(day)
				});
			return loads;
		}
		
		/// <summary>
		/// Counts records that end on each weekday from the date up to seven days ahead, split by
		/// kind.
		/// </summary>
		[UseFiltering]
		[UseSorting]
		[Authorize(Policy = "Sales.Dispatcher.View")]
		public async Task<List<DailyLoad>> DispatchingDailyLoads([Service] IDbContextFactory<CompanyDbContext> contextFactory, DateTime? date = null) {
			var context = contextFactory.CreateDbContext();
			date     ??= DateTime.Now;
			// The lower bound compares calendar days. The upper bound compares the full EndDate
			// with midnight of futureDate, so an end date on that last day passes only at exactly
			// midnight.
			var futureDate = date.Value.AddDays(7);
			var workDates = await context.WorkOrderDates.Where(r => r.EndDate.Date >= date.Value.Date && r.EndDate <= futureDate.Date).ToListAsync(); 
			// Each kind is grouped by weekday name and tagged "o", "r" or "i". Each tag therefore
			// has at most one entry per day.
			var dates = workDates.GroupBy(s => s.EndDate.DayOfWeek.ToString()).Select(s => new {Date = s.Key, Count = s.Count(), Type = "o"}).ToList();
			var rentalDates = await context.RentalDates.Where(r => r.EndDate.Date >= date.Value.Date && r.EndDate <= futureDate.Date).ToListAsync();
			dates.AddRange(rentalDates.GroupBy(s => s.EndDate.DayOfWeek.ToString()).Select(s => new {Date = s.Key, Count = s.Count(), Type = "r"}).ToList());
			var invoiceDates = await context.InvoiceDates.Where(r => r.EndDate.Date >= date.Value.Date && r.EndDate <= futureDate.Date).ToListAsync();
			dates.AddRange(invoiceDates.GroupBy(s => s.EndDate.DayOfWeek.ToString()).Select(s => new {Date = s.Key, Count = s.Count(), Type = "i"}).ToList());
			// Entries are regrouped by weekday name. A kind missing on a day counts as zero. For
			// example, Monday with 2 work orders and 1 invoice gives WorkOrders 2, Rentals 0 and
			// Invoices 1. Days appear in the order they were first added, starting with work
			// orders.
			return 
				dates.GroupBy(d => d.Date).Select(d => new DailyLoad() {
					                                                       Day = d.Key, Invoices = d.FirstOrDefault(c => c.Type == "i")?.Count ?? 0,
					                                                       Rentals = d.FirstOrDefault(c => c.Type == "r")?.Count ?? 0, WorkOrders = d.FirstOrDefault(c=>c.Type == "o")?.Count ?? 0
				                                                       }).ToList();
		}
	}
}
