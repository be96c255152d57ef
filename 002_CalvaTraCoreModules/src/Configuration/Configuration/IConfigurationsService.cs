using System;

namespace CalvaTra.Core.Modules.Configuration.Configuration
{
    public interface IConfigurationsService<TData, TKey>
        where TKey : IConfigKey

    {
        /// <summary>
        /// Retrieves the (deserialized) Configuration settings based on the module and key settings for the given type
        /// </summary>
        TData GetConfigurationValue(TKey key, Type type = null, string companyId = null);

        /// <summary>
        /// Async form of GetConfigurationValue; returns the default of TData when no row exists.
        /// </summary>
        System.Threading.Tasks.Task<TData> GetConfigurationValueAsync(TKey key, Type type = null,
            string companyId = null);

        /// <summary>
        /// Reads several keys with one query, returning only those that have a stored value.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<TKey, TData>> GetConfigurationValuesAsync(
            System.Collections.Generic.List<TKey> keys);
        /// <summary>
        /// Updates the configuration based upon if the configuration exists already or not.
        /// The Object will be updated and converted to json.
        /// </summary>
        /// <param name="key">The key determines where the configuration will be saved</param>
        /// <param name="value">Is (de)serialized</param>
        /// <returns>the updated value</returns>
        System.Threading.Tasks.Task<TData> SetConfigurationValueAsync(TKey key, string value,
            bool ignoreNulls = false, Type configurationType = null, string companyId = null);
        /// <summary>
        /// Stores the value as JSON, or removes the row when the value is empty and ignoreNulls is
        /// false; returns default after a removal.
        /// </summary>
        System.Threading.Tasks.Task<TData> SetConfigurationValueAsync(TKey key, TData value, bool ignoreNulls = false, string companyId = null);
    }
}
