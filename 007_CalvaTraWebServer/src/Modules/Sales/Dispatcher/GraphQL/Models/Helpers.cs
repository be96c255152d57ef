using System;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.WebServer.Modules.Sales.Dispatcher.GraphQL.Models
{
    /// <summary>
    /// Shared steps of the dispatcher map and dashboard: load statuses of orders, pin details of
    /// shipments and the orders of a week.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// The number of orders with a shipment on a load whose latest log has one of the statuses.
        /// </summary>
        public static int GetCount(List<Rental> records, params string[] statuses) =>
            records.Count(r => HasStatus(r.Shipments, statuses));

        public static int GetCount(List<WorkOrder> records, params string[] statuses) =>
            records.Count(w => HasStatus(w.Shipments, statuses));

        public static int GetCount(List<Invoice> records, params string[] statuses) =>
            records.Count(i => HasStatus(i.Shipments, statuses));

        private static bool HasStatus(IEnumerable<ITransactionShipment> shipments, string[] statuses) =>
            shipments.Any(s => statuses.Contains(s.Shipment?.Load?.Logs?.OrderByDescending(l => l.Date).FirstOrDefault()?.Status));

        public static PinDetailsDTO GetInvoicePinDetails(Invoice invoice, Shipment shipment, List<DispatcherPinConfiguration> configs) =>
            GetPinDetails(shipment, configs);

        public static PinDetailsDTO GetWorkOrderPinDetails(WorkOrder workOrder, Shipment shipment, List<DispatcherPinConfiguration> configs) =>
            GetPinDetails(shipment, configs);

        public static PinDetailsDTO GetRentalPinDetails(Rental rental, Shipment shipment, List<DispatcherPinConfiguration> configs) =>
            GetPinDetails(shipment, configs);

        /// <summary>
        /// The user's own configuration of the kind comes before the one for everyone. A shipment
        /// on a load is drawn in full, one on no load half transparent.
        /// </summary>
        private static PinDetailsDTO GetPinDetails(Shipment shipment, List<DispatcherPinConfiguration> configs)
        {
            var config = configs.OrderBy(c => string.IsNullOrEmpty(c.UserId)).FirstOrDefault();

            return new PinDetailsDTO
            {
                Color = config?.Color == null ? null : config,
                ColorPriority = 0,
                Icon = config?.Icon == null ? null : config,
                IconPriority = config?.Icon?.Priority ?? 0,
                Opacity = string.IsNullOrEmpty(shipment?.LoadId) ? 0.5 : 1,
                OpacityPriority = 0
            };
        }

        /// <summary>
        /// The dates starting in the week that begins on the given day.
        /// </summary>
        public static IQueryable<RentalDate> GetRentalsForDate(this IQueryable<RentalDate> dates, DateTime date) =>
            dates.Where(d => d.StartDate >= date.Date && d.StartDate < date.Date.AddDays(7));

        public static IQueryable<WorkOrderDate> GetWorkOrdersForDate(this IQueryable<WorkOrderDate> dates, DateTime date) =>
            dates.Where(d => d.StartDate >= date.Date && d.StartDate < date.Date.AddDays(7));

        public static IQueryable<InvoiceDate> GetInvoicesForDate(this IQueryable<InvoiceDate> dates, DateTime date) =>
            dates.Where(d => d.StartDate >= date.Date && d.StartDate < date.Date.AddDays(7));

        /// <summary>
        /// The number of dates starting on the named weekday.
        /// </summary>
        public static int GetDailyRentals(this List<RentalDate> dates, string dayName) =>
            dates.Count(d => d.StartDate.DayOfWeek.ToString() == dayName);

        public static int GetDailyWorkOrders(this List<WorkOrderDate> dates, string dayName) =>
            dates.Count(d => d.StartDate.DayOfWeek.ToString() == dayName);

        public static int GetDailyInvoices(this List<InvoiceDate> dates, string dayName) =>
            dates.Count(d => d.StartDate.DayOfWeek.ToString() == dayName);
    }
}
