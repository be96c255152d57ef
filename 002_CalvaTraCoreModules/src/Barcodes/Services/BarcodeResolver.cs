/*
 * Resolves a barcode by running the applicable matchers concurrently and merging their hits into
 * one BarcodeResult. Given type hints, only matchers declaring at least one hinted type run, and
 * hits are filtered to those types.
 */
namespace CalvaTra.Core.Modules.Barcodes.Services;

public class BarcodeResolver(IEnumerable<IBarcodeMatcher> matchers)
{
    public Task<BarcodeResult> ResolveBarcode(string barcode, CancellationToken ctx = default)
    {
        return ResolveBarcode(barcode, [], ctx);
    }

    public async Task<BarcodeResult> ResolveBarcode(string barcode, string[] possibleTypes, CancellationToken ctx = default)
    {
        IEnumerable<IBarcodeMatcher> usableMatchers;

        if (possibleTypes.Any())
            usableMatchers = matchers.Where(m =>
                m.MatchTypes.Intersect(possibleTypes).Any()
            );
        else
            usableMatchers = matchers;

        // With no hints, the allowed set becomes every type any matcher declares, so hits of
        // undeclared types are dropped.
        if (!possibleTypes.Any())
            possibleTypes = MatchTypes.ToArray();

        var matches = new BarcodeResult();

        var tasks = usableMatchers.Select(m =>
            m.Match(barcode, ctx)
        )
        .ToList();

        await Task.WhenAll(tasks);

        // After cancellation an empty result is returned, not partial matches.
        if (ctx.IsCancellationRequested)
            return matches;

        foreach (var task in tasks)
            matches.Matches.AddRange(
                task.Result.Where(m => possibleTypes.Contains(m.EntityType))
            );

        return matches;
    }

    public IEnumerable<string> MatchTypes => matchers.SelectMany(m => m.MatchTypes).Distinct().Order();
}
