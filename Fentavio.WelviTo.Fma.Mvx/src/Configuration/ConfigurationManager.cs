using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Newtonsoft.Json;

namespace Fentavio.WelviTo.Fma.Mvx.Configuration
{
    /// <summary>
    /// Loads and saves one settings object as a JSON file in local storage.
    /// </summary>
    public class ConfigurationManager
    {
        private const string ConfigFolder = "config";
        private readonly string _storeFileName;

        public ConfigurationManager(string storeFileName)
        {
            _storeFileName = storeFileName;
        }

        /// <summary>
        /// A missing file gives new settings.
        /// </summary>
        public async Task<T> LoadAsync<T>() where T : class, new()
        {
            var json = await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().TryReadTextFileAsync(ConfigFolder, _storeFileName).ConfigureAwait(false);
            return (json == null ? null : JsonConvert.DeserializeObject<T>(json)) ?? new T();
        }

        public async Task PersistAsync<T>(T configuration)
        {
            await Cirrious.CrossCore.Mvx.Resolve<ILocalStorageService>().StoreFileAsync(ConfigFolder, _storeFileName, JsonConvert.SerializeObject(configuration)).ConfigureAwait(false);
        }
    }
}
