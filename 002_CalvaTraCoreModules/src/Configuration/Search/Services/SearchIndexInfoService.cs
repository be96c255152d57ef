/*
 * Reports search index information by combining the registered ISearchIndexConfigService
 * instances, the stored per-company configuration and the company database. Fields finds the
 * entity's config service by table name. It then loads the stored SearchConfig, or builds a
 * default from the field definitions, and flattens the field tree into a list. GetDefaultConfig
 * and ConfigIsDifferent work on the SearchConfig tree of Fields and Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.DataModels.Search;

using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Search.Services;

public class SearchIndexInfoService {
	private readonly IEnumerable<ISearchIndexConfigService> configs;
	private readonly SearchIndexConfigurationService configurationService;
	private readonly ICompanyDbContextFactory companyDbContextFactory;

	public SearchIndexInfoService(IEnumerable<ISearchIndexConfigService> configs, SearchIndexConfigurationService configurationService,
		ICompanyDbContextFactory companyDbContextFactory) {
		this.configs = configs;
		this.configurationService = configurationService;
		this.companyDbContextFactory = companyDbContextFactory;
	}

	/// <summary>
	/// Groups the company's pending queue rows by table name and counts them in the database query.
	/// </summary>
	public async Task<List<SearchIndexQueueStat>> QueueLength(string companyId) {
		return await companyDbContextFactory.CreateDbContextFromCompanyId(companyId)
			.SearchQueue
			.GroupBy(q => q.TableName)
			.Select(g => new SearchIndexQueueStat(g.Key, g.Count()))
			.ToListAsync();
	}

	public IEnumerable<SearchIndexEntity> Entities() {
		return configs
			.Select(c => new SearchIndexEntity(c.EntityTableName, c.EntityFriendlyName));
	}

	public async Task<IEnumerable<SearchIndexField>> Fields(string entityId, string companyId) {
		// SingleOrDefault throws if two config services share a table name; an unknown entity
		// gives an empty list.
		var service = configs.SingleOrDefault(c => c.EntityTableName == entityId);
		if (service is null) {
			return Array.Empty<SearchIndexField>();
		}

		return FlattenFields(await configurationService.GetConfigurationValueAsync(new SearchIndexConfigKey(entityId), companyId: companyId) ?? GetDefaultConfig(service.FieldDefinitions),
			service.FieldDefinitions);
	}

	/// <summary>
	/// Lists every definition at this level first, then appends the recursively flattened children
	/// of each entry that has both Children and ChildGetter. For example, parent "a" with child "b"
	/// gives Id "a.b" and ParentId "a". Entries with Children and a ChildGetter are always reported
	/// as enabled and default-enabled.
	/// </summary>
	private static IEnumerable<SearchIndexField> FlattenFields(SearchConfig? config, IReadOnlyDictionary<string, FieldDefinition> definitions, string? parent = null) {
		var list = definitions.Select(pair => new SearchIndexField {
			Id = parent == null ? pair.Value.Id : $"{parent}.{pair.Value.Id}",
			Name = pair.Value.Title,
			Description = pair.Value.Description,
			DefaultEnabled = pair.Value.DefaultEnabled || (pair.Value is { Children: not null, ChildGetter: not null}),
			Enabled = (config?.Fields.Contains(pair.Value.Id) ?? false) || (pair.Value is { Children: not null, ChildGetter: not null }),
			ParentId = parent
		}).ToList();
		
		list.AddRange(definitions
			.Where(pair => pair.Value is { ChildGetter: not null, Children: not null })
			.SelectMany(pair => FlattenFields(config?.Children.GetValueOrDefault(pair.Value.Id), pair.Value.Children!, pair.Value.Id)));

		return list;
	}

	public SearchConfig GetDefaultConfig(string entityId) {
		var service = configs.SingleOrDefault(c => c.EntityTableName == entityId);
		if (service is null) {
			return new SearchConfig();
		}

		return GetDefaultConfig(service.FieldDefinitions);
	}

	/// <summary>
	/// Only DefaultEnabled definitions are taken; one with Children becomes a nested SearchConfig
	/// under its Id instead of an entry in Fields.
	/// </summary>
	public static SearchConfig GetDefaultConfig(Dictionary<string, FieldDefinition> definitions) {
		var list = new SearchConfig();

		foreach (var field in definitions
			         .Where(d => d.Value.DefaultEnabled)
			         .Select(d => d.Value)) {
			if (field.Children is not null) {
				list.Children.Add(field.Id, GetDefaultConfig(field.Children));
			} else {
				list.Fields.Add(field.Id);
			}
		}

		return list;
	}

	/// <summary>
	/// Example: Fields {x, y} against {x, z} have equal counts, but y is missing from b, so the
	/// result is true. Children are checked by walking a's keys: a key absent from b, or a subtree
	/// that differs recursively, gives true.
	/// </summary>
	public static bool ConfigIsDifferent(SearchConfig a, SearchConfig b) {
		if (a.Fields.Count != b.Fields.Count) {
			return true;
		}

		if (a.Fields.Any(af => !b.Fields.Contains(af))) {
			return true;
		}

		return a.Children.Any(ac => !b.Children.ContainsKey(ac.Key) || ConfigIsDifferent(ac.Value, b.Children[ac.Key]));
	}
}
