/*
 * Result types for barcode lookups: a result collects matches, each naming an id and its entity
 * type.
 */
namespace CalvaTra.Core.Modules.Barcodes.Services;

public class BarcodeMatch
{
    public required string Id { get; init; }

    public required string EntityType { get; init; }
}

public class BarcodeResult
{
    public List<BarcodeMatch> Matches { get; } = new();

    public bool HasMatch => Matches.Any();
}
