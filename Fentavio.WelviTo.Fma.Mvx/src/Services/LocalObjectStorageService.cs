/*
 * Persists objects of type T as JSON in the data folder through the resolved ILocalStorageService,
 * using one file per type named after T. The store methods serialize a list or a single object to
 * that file. The get methods read it back, giving an empty list or the default value when nothing
 * deserializes. Both directions share serializer settings that ignore reference loops and hand
 * CmsFile to the resolver's Ignore unless T is CmsFile itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Common;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using Newtonsoft.Json;

namespace Fentavio.WelviTo.Fma.Mvx.Services
{
    public class LocalObjectStorageService<T> : ILocalObjectStorageService<T> where T : ObjectBase, new()
    {
        private const string DataFolder = "data";
        /// <summary>
        /// File name pattern filled with typeof(T).Name; for a type named Note the file is
        /// Note.json.
        /// </summary>
        private const string FileName = "{0}.json"; 

        public async Task StoreObjectsAsync(IList<T> objectsToStore)
        {
            var jsonSerializerSettings = GetJsonSerializerSettings();
            var data = JsonConvert.SerializeObject(objectsToStore, jsonSerializerSettings);
            await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().StoreFileAsync(DataFolder, string.Format(FileName, typeof(T).Name), data).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes to the same file as StoreObjectsAsync, so a stored single object and a stored
        /// list of the same T overwrite each other.
        /// </summary>
        public async Task StoreObjectAsync(T objectsToStore)
        {
            var jsonSerializerSettings = GetJsonSerializerSettings();
            var data = JsonConvert.SerializeObject(objectsToStore, jsonSerializerSettings);
            await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().StoreFileAsync(DataFolder, string.Format(FileName, typeof(T).Name), data).ConfigureAwait(false);
        }

        public async Task<IList<T>> GetAllObjectsAsync()
        {
            string data = await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().TryReadTextFileAsync(DataFolder, string.Format(FileName, typeof(T).Name)).ConfigureAwait(false);

            // A missing or unreadable file comes back as null and becomes an empty string, which
            // Json.NET deserializes to null; that null is handled below.
            if (data == null)
            {
                data = string.Empty;
            }

            JsonSerializerSettings jsonSerializerSettings = GetJsonSerializerSettings();

            IList<T> objects = JsonConvert.DeserializeObject<IList<T>>(data, jsonSerializerSettings);
            // An empty or absent file yields an empty list, so callers never receive null from
            // this method.
            if (objects == null)
            {
                objects = new List<T>();
            }
            return objects;
        }

        public async Task<T> GetObjectAsync()
        {
            string data = await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().TryReadTextFileAsync(DataFolder, string.Format(FileName, typeof(T).Name)).ConfigureAwait(false);

            if (data == null)
            {
                data = string.Empty;
            }

            JsonSerializerSettings jsonSerializerSettings = GetJsonSerializerSettings();

            T @object = JsonConvert.DeserializeObject<T>(data, jsonSerializerSettings);
            if (@object == null)
            {
                @object = default(T);
            }
            return @object;
        }

        private static JsonSerializerSettings GetJsonSerializerSettings()
        {
            var resolver = new IgnorableSerializerContractResolver();
            // CmsFile is excluded from the contract only when it is not the stored type, so
            // CmsFile objects themselves still serialize.
            if (typeof(T) != typeof(Cms.CmsFile))
            {
                resolver.Ignore(typeof(Cms.CmsFile));
            }
            return new JsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = resolver
            };
        }
    }
}
