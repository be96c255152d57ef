/*
 * Holds the generator number; required, so initializers must set it.
 */
namespace CalvaTra.Core.Configuration.IdGen;

public class IdGenConfiguration
{
    public required int Generator { get; set; }
}
