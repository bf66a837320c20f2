/*
 * MvvmCross plugin loader: EnsureLoaded resolves the plugin manager from the Mvx container and
 * asks it to load the platform adaptation registered for this loader.
 */
namespace Fentavio.WelviTo.MvxPlugins.ConnectivityManager
{
    using Cirrious.CrossCore.Plugins;

    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();
        public PluginLoader()
        {
        }
        public void EnsureLoaded()
        {
            var manager = Cirrious.CrossCore.Mvx.Resolve<IMvxPluginManager>();
            manager.EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
