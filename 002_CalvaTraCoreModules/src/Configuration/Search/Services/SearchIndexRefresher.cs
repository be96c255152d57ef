using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Search.Api;
using CalvaTra.Core.Modules.Configuration.Search.Configuration;
using CalvaTra.Core.Modules.Configuration.Search.Services.Models;

using Hangfire;

using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Search.Services;

/// <summary>
/// Keeps the search tables ("search.{table}_search_terms", one row of id and terms per entity) in
/// step with the search queue. Each queue entry is indexed by a job on the "search_index" queue.
/// </summary>
public class SearchIndexRefresher {
	private readonly IEnumerable<ISearchIndexConfigService> configs;
	private readonly SearchIndexConfigurationService configurationService;
	private readonly ICompanyDbContextFactory companyDbContextFactory;

	public SearchIndexRefresher(IEnumerable<ISearchIndexConfigService> configs, SearchIndexConfigurationService configurationService,
		ICompanyDbContextFactory companyDbContextFactory) {
		this.configs = configs;
		this.configurationService = configurationService;
		this.companyDbContextFactory = companyDbContextFactory;
	}

	/// <summary>
	/// Indexes the entities named by one queue entry. A change to a child table reindexes the parent
	/// of the same id. The entry leaves the queue before the entities are read, so a change made
	/// meanwhile queues them again. An entity that no longer exists loses its search row. Entries of
	/// tables that no configuration indexes stay queued.
	/// </summary>
	[Queue("search_index")]
	public async Task ExecuteIndexUpdate(SearchIndexRefreshData data) {
		var service = configs.FirstOrDefault(c => c.EntityTableName == data.Table || c.EntityChildTables.Contains(data.Table));
		if (service is null) {
			return;
		}

		await using var context = companyDbContextFactory.CreateDbContextFromCompanyId(data.CompanyId, true);
		await context.Database.ExecuteSqlRawAsync(
			"DELETE FROM search.search_queue WHERE table_name = {0} AND action = {1} AND entity_id = ANY({2})",
			data.Table, data.Action, data.EntityIds.ToArray());

		var config = await configurationService.GetConfigurationValueAsync(new SearchIndexConfigKey(service.EntityTableName), companyId: data.CompanyId) ??
		             SearchIndexInfoService.GetDefaultConfig(service.FieldDefinitions);
		var definitions = service.FieldDefinitions;
		// The table name is the configuration's own; every value goes in as a parameter.
		var table = $"search.\"{service.EntityTableName}_search_terms\"";
		var upsert = $"INSERT INTO {table} (id, terms) VALUES ({{0}}, {{1}}) ON CONFLICT (id) DO UPDATE SET terms = excluded.terms";
		var delete = $"DELETE FROM {table} WHERE id = {{0}}";

		var (ids, found) = await Load(service, data, config);

		foreach (var (id, entity) in found) {
			await context.Database.ExecuteSqlRawAsync(upsert, id, BuildTerms(entity, config, definitions));
		}

		foreach (var id in ids.Where(i => found.All(f => f.Id.ToString() != i.ToString()))) {
			await context.Database.ExecuteSqlRawAsync(delete, id);
		}
	}

	/// <summary>
	/// Queues every row of the entity's table for reindexing and starts a job for each queued row.
	/// Does nothing for a table that no configuration indexes.
	/// </summary>
	public async Task Reindex(string companyId, string entityId) {
		var service = configs.FirstOrDefault(c => c.EntityTableName == entityId);
		if (service is null) {
			return;
		}

		await using var context = companyDbContextFactory.CreateDbContextFromCompanyId(companyId, true);
		var queueAll = $"INSERT INTO search.search_queue (table_name, action, entity_id) SELECT {{0}}, 'Reindex', id FROM public.\"{service.EntityTableName}\" ON CONFLICT DO NOTHING";
		await context.Database.ExecuteSqlRawAsync(queueAll, service.EntityTableName);

		var queued = await context.SearchQueue.AsNoTracking()
			.Where(q => q.TableName == service.EntityTableName && q.Action == "Reindex")
			.Select(q => q.EntityId)
			.ToListAsync();

		foreach (var id in queued) {
			BackgroundJob.Enqueue<SearchIndexRefresher>(r => r.ExecuteIndexUpdate(new SearchIndexRefreshData(companyId, service.EntityTableName, "Reindex", id)));
		}
	}

	/// <summary>
	/// The ids the entry names, typed as the search table's id column, and the entities found with
	/// their ids.
	/// </summary>
	private static async Task<(List<object> Ids, List<(object Id, object Entity)> Found)> Load(ISearchIndexConfigService service,
		SearchIndexRefreshData data, SearchConfig config) {
		var type = service.GetType();
		var getEntities = type.GetMethod("GetEntities");

		if (getEntities is null) {
			var id = type.GetMethod("GetId")!.Invoke(service, new object[] { data });
			var entity = await (Task<object>)type.GetMethod("GetEntity")!.Invoke(service, new object[] { data, config })!;
			return (new List<object> { id }, entity is null ? new List<(object, object)>() : new List<(object, object)> { (id, entity) });
		}

		var ids = ((IEnumerable<object>)type.GetMethod("GetIds")!.Invoke(service, new object[] { data })!).ToList();
		var entities = ((IEnumerable<object>)await (Task<IEnumerable<object>>)getEntities.Invoke(service, new object[] { data, config })!).ToList();
		var entityIds = ((IEnumerable<object>)type.GetMethod("GetIdsFromEntities")!.Invoke(service, new object[] { entities })!).ToList();

		// GetIdsFromEntities may give another type than GetIds, so ids are matched by their text
		// and the GetIds form, which the search table's id column takes, is kept.
		var found = entities.Select((e, i) => (ids.FirstOrDefault(id => id.ToString() == entityIds[i].ToString()) ?? entityIds[i], e)).ToList();
		return (ids, found);
	}

	/// <summary>
	/// The configured fields' text, and that of the configured child fields of every child entity,
	/// joined by spaces, in lower case with runs of white space made single.
	/// </summary>
	private static string BuildTerms(object entity, SearchConfig config, IReadOnlyDictionary<string, FieldDefinition> definitions) {
		var values = new List<string>();

		foreach (var field in config.Fields) {
			if (definitions.TryGetValue(field, out var definition) && definition.Getter is not null) {
				values.Add(definition.Getter(entity));
			}
		}

		foreach (var (field, childConfig) in config.Children) {
			if (definitions.TryGetValue(field, out var definition) && definition is { ChildGetter: not null, Children: not null }) {
				values.AddRange((definition.ChildGetter(entity) ?? Array.Empty<object>()).Select(c => BuildTerms(c, childConfig, definition.Children)));
			}
		}

		return Regex.Replace(string.Join(" ", values.Where(v => !string.IsNullOrWhiteSpace(v))), @"\s+", " ").Trim().ToLowerInvariant();
	}
}
