/*
 * Holds a GalaxyId and CompanyId pair as a record with value-based equality.
 */
namespace CalvaTra.Core.Modules.Configuration.Licensing.Services
{
	public record CompanyAssignments(string GalaxyId, string CompanyId);
}
