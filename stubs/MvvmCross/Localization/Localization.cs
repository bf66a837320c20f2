// Stand-in for MvvmCross 3's localisation (Cirrious.MvvmCross.Localization and
// Cirrious.MvvmCross.Plugins.JsonLocalisation): texts are flat JSON objects, one per type key, read
// through the registered IMvxResourceLoader from "<root>/<file>.json" or "<root>/<folder>/<file>.json";
// a later load replaces the texts it holds. A text that no file holds reads as its lookup key.
namespace Cirrious.MvvmCross.Localization
{
    using Cirrious.CrossCore;

    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;

        public MvxLanguageBinder(string namespaceName, string typeName)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string entryKey)
        {
            return Mvx.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey);
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.JsonLocalisation
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Platform;
    using Cirrious.MvvmCross.Localization;
    using Newtonsoft.Json;

    public interface IMvxTextProviderBuilder
    {
        IMvxTextProvider TextProvider { get; }

        void LoadResources(string whichLocalisationFolder);
    }

    public class MvxJsonDictionaryTextProvider : IMvxTextProvider
    {
        private readonly ConcurrentDictionary<string, string> _texts = new ConcurrentDictionary<string, string>();

        public void LoadJsonFromText(string namespaceKey, string typeKey, string json)
        {
            foreach (var entry in JsonConvert.DeserializeObject<Dictionary<string, string>>(json))
            {
                _texts[MakeKey(namespaceKey, typeKey, entry.Key)] = entry.Value;
            }
        }

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            var key = MakeKey(namespaceKey, typeKey, name);
            return _texts.TryGetValue(key, out var text) ? text : key;
        }

        private static string MakeKey(string namespaceKey, string typeKey, string name)
        {
            return namespaceKey + "|" + typeKey + "|" + name;
        }
    }

    public abstract class MvxTextProviderBuilder : IMvxTextProviderBuilder
    {
        private readonly MvxJsonDictionaryTextProvider _textProvider = new MvxJsonDictionaryTextProvider();
        private readonly string _generalNamespaceKey;
        private readonly string _rootFolderForResources;

        protected MvxTextProviderBuilder(string generalNamespaceKey, string rootFolderForResources)
        {
            _generalNamespaceKey = generalNamespaceKey;
            _rootFolderForResources = rootFolderForResources;
            LoadResources(string.Empty);
        }

        public IMvxTextProvider TextProvider
        {
            get { return _textProvider; }
        }

        protected abstract IDictionary<string, string> ResourceFiles { get; }

        public void LoadResources(string whichLocalisationFolder)
        {
            var loader = Mvx.Resolve<IMvxResourceLoader>();
            var folder = string.IsNullOrEmpty(whichLocalisationFolder) ? _rootFolderForResources : _rootFolderForResources + "/" + whichLocalisationFolder;
            foreach (var file in ResourceFiles)
            {
                var json = loader.GetTextResource(folder + "/" + file.Value + ".json");
                if (json != null)
                {
                    _textProvider.LoadJsonFromText(_generalNamespaceKey, file.Key, json);
                }
            }
        }
    }
}
