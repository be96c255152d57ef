using CalvaTra.Core.Modules.Barcodes.Services;

namespace CalvaTra.Core.Modules.Barcodes;

/// <summary>
/// This is a template that all barcode matchers need to use.
/// </summary>
public interface IBarcodeMatcher
{
    /// <summary>
    /// Returns every match for the code; MatchTypes lists the match kinds this matcher produces.
    /// </summary>
    Task<List<BarcodeMatch>> Match(string code, CancellationToken ctx = default);

    string[] MatchTypes { get; }
}
