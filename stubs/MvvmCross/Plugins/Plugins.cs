// Stand-in for MvvmCross 3's plugin contracts and plugin manager (Cirrious.CrossCore.Plugins).
// A plugin's platform half is the class "<loader's namespace>.Droid.Plugin", taken from the
// assembly of that name or else from the loader's own assembly, and loaded once per loader; a
// plugin is loaded through its loader's static Instance; a bootstrap action loads one plugin.
namespace Cirrious.CrossCore.Plugins
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxPluginManager
    {
        void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader;

        void EnsurePluginLoaded<T>() where T : IMvxPluginLoader;
    }

    public interface IMvxBootstrapAction
    {
        void Run();
    }

    public class MvxPluginBootstrapAction<TPluginLoader> : IMvxBootstrapAction where TPluginLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePluginLoaded<TPluginLoader>();
        }
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private const string Platform = "Droid";

        private readonly HashSet<Type> _loaded = new HashSet<Type>();

        public void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader
        {
            lock (_loaded)
            {
                if (!_loaded.Add(typeof(T)))
                {
                    return;
                }
            }

            var name = typeof(T).Namespace + "." + Platform;
            var assembly = TryLoadAssembly(name) ?? typeof(T).Assembly;
            var plugin = (IMvxPlugin)Activator.CreateInstance(assembly.GetType(name + ".Plugin", true));
            plugin.Load();
        }

        public void EnsurePluginLoaded<T>() where T : IMvxPluginLoader
        {
            ((IMvxPluginLoader)typeof(T).GetField("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null)).EnsureLoaded();
        }

        private static Assembly TryLoadAssembly(string name)
        {
            try
            {
                return Assembly.Load(new AssemblyName(name));
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }
    }
}
