/*
 * Stores and reads configuration values as JSON in the configurations table, each row addressed by
 * the module, namespace, id and key parts of a TKey. Single reads get a context from the factory
 * (default, or by company id), look up one row and deserialize its Value to TData, an override
 * type or the key's type. Writes serialize the value into an existing or new row, or delete the
 * row when the value counts as empty. Batch reads build one raw SQL query with four positional
 * parameters per key and map the returned rows back to their keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Configurations;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using JsonSerializerSettings = CalvaTra.Core.Configuration.JsonSerializerSettings;

namespace CalvaTra.Core.Modules.Configuration.Configuration
{
    using Configuration = CalvaTra.DataModels.Configurations.Configuration;

    public abstract class ConfigurationsServiceBase<TData, TKey> : IConfigurationsService<TData, TKey>
        where TKey : IConfigKey
    {
        /// <summary>
        /// A fresh context is created for each operation; none is kept between calls.
        /// </summary>
        private readonly ICompanyDbContextFactory dbFactory;

        protected ConfigurationsServiceBase(ICompanyDbContextFactory dbFactory)
        {
            this.dbFactory = dbFactory;
        }

        public TData GetConfigurationValue(TKey key, Type type = null, string companyId = null)
        {
            // Lookup errors are swallowed into null, so a missing row and a failed query both
            // return default.
            var configuration = GetDbValue(key, companyId);
            if (configuration == null)
                return default;

            // Type precedence is the type argument, then key.Type, else TData; the result is cast
            // to TData, so the chosen type must be assignable to it.
            if (type == null && key.Type == null)
                return JsonConvert.DeserializeObject<TData>(configuration.Value, JsonSerializerSettings.Settings);

            return (TData) JsonConvert.DeserializeObject(configuration.Value, type ?? key.Type,
                JsonSerializerSettings.Settings);
        }

        public async Task<TData> GetConfigurationValueAsync(TKey key, Type type = null, string companyId = null)
        {
            // Same steps as GetConfigurationValue, using the async lookup.
            var configuration = await GetDbValueAsync(key, companyId);
            if (configuration == null)
                return default;

            if (type == null && key.Type == null)
                return JsonConvert.DeserializeObject<TData>(configuration.Value, JsonSerializerSettings.Settings);

            return (TData) JsonConvert.DeserializeObject(configuration.Value, type ?? key.Type,
                JsonSerializerSettings.Settings);
        }

        public async Task<Dictionary<TKey, TData>> GetConfigurationValuesAsync(List<TKey> keys)
        {
            // Returns early because no keys would leave an empty where clause and invalid SQL.
            if (!keys.Any())
                return new Dictionary<TKey, TData>();

            var context = dbFactory.CreateDbContext();
            var parameters = new List<object>();
            var raw = keys.Select(k =>
            {
                // Each key appends four parameters, so the second key (index 4) yields (module={4}
                // and namespace={5} and id={6} and key={7}).
                var index = parameters.Count;
                // Null parts are sent as empty strings, so no parameter value is null.
                parameters.Add(k.Module ?? string.Empty);
                parameters.Add(k.Namespace ?? string.Empty);
                parameters.Add(k.Id ?? string.Empty);
                parameters.Add(k.Key ?? string.Empty);
                return "(module={" + index + "} and namespace={" + (index + 1) + "} and id={" + (index + 2) +
                       "} and key={" + (index + 3) + "})";
            }).ToList();

            // Conditions are joined with or and values travel as parameters; rows are read
            // untracked since they are never saved.
            var configurations = await context.Configurations.FromSqlRaw($@"
select *
from configurations
where " + string.Join(" or ", raw), parameters.ToArray()).AsNoTracking().ToListAsync();

            var data = new Dictionary<TKey, TData>();

            foreach (var configuration in configurations)
            {
                // Matching treats null parts as empty strings, as the query does, so a key with a
                // null part matches a row holding an empty string.
                var key = keys.Find(k =>
                    (k.Module ?? string.Empty) == (configuration.Module ?? string.Empty) &&
                    (k.Namespace ?? string.Empty) == (configuration.Namespace ?? string.Empty) &&
                    (k.Id ?? string.Empty) == (configuration.Id ?? string.Empty) &&
                    (k.Key ?? string.Empty) == (configuration.Key ?? string.Empty));

                // Batch results always deserialize to TData; key.Type is not consulted here, and
                // keys with no row are simply absent from the result.
                var value = JsonConvert.DeserializeObject<TData>(configuration.Value, JsonSerializerSettings.Settings);

                // Add throws if two rows resolve to the same key, for example rows differing only
                // by null versus empty parts.
                data.Add(key, value);
            }

            return data;
        }

        public async Task<TData> SetConfigurationValueAsync(TKey key, string value, bool ignoreNulls = false,
            Type configurationType = null, string companyId = null)
        {
            // When TData is string, the text is stored as the value itself instead of being parsed
            // as JSON.
            if (typeof(TData) == value.GetType())
                return await SetConfigurationValueAsync(key, (TData) Convert.ChangeType(value, typeof(TData)),
                    ignoreNulls, companyId);

            TData data;
            // Type precedence is configurationType, then key.Type, else TData.
            if (configurationType != null)
                data = (TData) JsonConvert.DeserializeObject(value, configurationType, JsonSerializerSettings.Settings);
            else if (key.Type != null)
                data = (TData) JsonConvert.DeserializeObject(value, key.Type, JsonSerializerSettings.Settings);
            else
                data = JsonConvert.DeserializeObject<TData>(value, JsonSerializerSettings.Settings);

            // JSON that deserializes to null, such as "null", returns default without touching the
            // store.
            if (data == null)
                return default;

            return await SetConfigurationValueAsync(key, data, ignoreNulls, companyId);
        }

        public async Task<TData> SetConfigurationValueAsync(TKey key, TData value, bool ignoreNulls = false,
            string companyId = null)
        {
            // Unless ignoreNulls is set, a value is empty when it is null or no non-indexer public
            // property holds a non-null non-string or a non-empty string; an object whose
            // properties are all null or "" is empty, one int property makes it non-empty even at
            // 0, and a string is never empty because of its Length property.
            var isEmpty = !ignoreNulls && (value == null || !value.GetType().GetProperties()
                .Where(p => p.GetIndexParameters().Length == 0).Any(p =>
            {
                var v = p.GetValue(value);
                if (v == null)
                    return false;

                if (!(v is string s))
                    return true;

                return !string.IsNullOrEmpty(s);
            }));

            // The lookup and the save share this context, so the tracked row found is the one
            // updated or removed.
            var context = companyId == null
                ? dbFactory.CreateDbContext()
                : dbFactory.CreateDbContextFromCompanyId(companyId);

            var configurationModel = await GetDbValueAsync(key, context);
            // Empty values delete any existing row rather than being stored; both paths return
            // default.
            if (isEmpty)
            {
                if (configurationModel == null)
                    return default;

                context.Remove(configurationModel);
                await context.SaveChangesAsync();
                return default;
            }

            // One local timestamp feeds Added and Updated, so a new row gets equal values.
            var now = DateTime.Now;

            if (configurationModel == null)
            {
                configurationModel = new Configuration
                {
                    Module = key.Module,
                    Namespace = key.Namespace,
                    Id = key.Id,
                    Key = key.Key,
                    Added = now
                };
                context.Add(configurationModel);
            }

            configurationModel.Updated = now;
            // Serialized as key.Type when set, otherwise TData, matching the type reads use by
            // default.
            configurationModel.Value = JsonConvert.SerializeObject(value, key.Type ?? typeof(TData),
                JsonSerializerSettings.Settings);

            await context.SaveChangesAsync();
            // Returns the input value, not a re-read of the stored row.
            return value;
        }

        private Task<Configuration> GetDbValueAsync(TKey key, string companyId = null)
        {
            // An empty company id selects the default context, the same as null.
            return GetDbValueAsync(key, string.IsNullOrEmpty(companyId)
                ? dbFactory.CreateDbContext()
                : dbFactory.CreateDbContextFromCompanyId(companyId));
        }

        private static async Task<Configuration> GetDbValueAsync(TKey key, CompanyDbContext context)
        {
            try
            {
                // Key parts are compared as given, without the null-to-empty mapping of the batch
                // query; any query exception is reported as null.
                return await context.Configurations.FirstOrDefaultAsync(c => c.Module == key.Module &&
                                                                       c.Namespace == key.Namespace && c.Id == key.Id &&
                                                                       c.Key == key.Key);
            }
            catch
            {
                return null;
            }
        }

        private Configuration GetDbValue(TKey key, string companyId = null)
        {
            return GetDbValue(key, string.IsNullOrEmpty(companyId)
                ? dbFactory.CreateDbContext()
                : dbFactory.CreateDbContextFromCompanyId(companyId));
        }

        private static Configuration GetDbValue(TKey key, CompanyDbContext context)
        {
            try
            {
                // Synchronous twin of the async lookup, with the same matching and the same
                // swallowing of errors.
                return context.Configurations.FirstOrDefault(c => c.Module == key.Module &&
                                                                  c.Namespace == key.Namespace && c.Id == key.Id &&
                                                                  c.Key == key.Key);
            }
            catch
            {
                return null;
            }
        }
    }
}
