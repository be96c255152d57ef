/*
 * An item-scan validation context that adds nothing to ValidationContext.
 */
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Validation;

public class ItemScanValidationContext : ValidationContext { }
