/*
 * Configuration key for one entity's search index fields, where only the entity id varies between
 * instances.
 */
using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Search.Configuration
{
	public class SearchIndexConfigKey : BaseEquatableConfigKey
	{
		public override string Module => "search";
		public override string Namespace => "index";
		public override string Key => "fields";
		public SearchIndexConfigKey(string entityId)
		{
			Id = entityId;
		}
	}
}
