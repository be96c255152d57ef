/*
 * Event carrying a saved item scan and the company it belongs to, for publishing on the event bus.
 */
using CalvaTra.DataModels.Items;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Events;

public class ItemScanUpdatedEvent : IEvent
{
    /// <summary>
    /// Both values are fixed at construction.
    /// </summary>
    public ItemScanUpdatedEvent(ItemScan itemScan, string companyId)
    {
        ItemScan = itemScan;
        CompanyId = companyId;
    }

    public ItemScan ItemScan { get; }
    public string CompanyId { get; }
}
