/*
 * Sets up localization in one call. It stores the assemblies, root folder and namespaces in static
 * properties. It then registers, as Mvx singletons, a resource loader over those assemblies, a
 * text provider builder, and that builder's provider. The nested loader answers resource requests
 * by searching each assembly's manifest resource names for the exact path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Localization;
using Cirrious.MvvmCross.Plugins.JsonLocalisation;

namespace Fentavio.WelviTo.Fma.Mvx.Language
{
    /// <summary>
    /// Holds where the app's texts live and sets up the text provider over them: the texts are
    /// JSON resources, named by their path under the root folder, in the given assemblies.
    /// </summary>
    public static class FmaTextProvider
    {
        public static string GeneralNamespace { get; private set; }

        public static string SharedNamespace { get; private set; }

        public static string RootFolderForResources { get; private set; }

        public static IEnumerable<Assembly> ProjectAssemblies { get; private set; }

        /// <summary>
        /// Calling this again overwrites every static value with the new arguments.
        /// </summary>
        public static FmaTextProviderBuilder InitializeAndCreateBuilder(List<Assembly> assemblies, string rootFolder, string generalNamespace, string sharedNamespace)
        {
            // Set first: the builder reads them while it is constructed.
            ProjectAssemblies = assemblies;
            RootFolderForResources = rootFolder;
            GeneralNamespace = generalNamespace;
            SharedNamespace = sharedNamespace;

            // The loader keeps the very list passed in, not a copy, so later additions to it are
            // seen by lookups.
            Cirrious.CrossCore.Mvx.RegisterSingleton<IMvxResourceLoader>(new AssemblyResourceLoader(assemblies));
            var builder = new FmaTextProviderBuilder();
            Cirrious.CrossCore.Mvx.RegisterSingleton<IMvxTextProviderBuilder>(builder);
            // The provider registered is the builder's own instance, not a new one.
            Cirrious.CrossCore.Mvx.RegisterSingleton<IMvxTextProvider>(builder.TextProvider);
            return builder;
        }

        private class AssemblyResourceLoader : IMvxResourceLoader
        {
            private readonly List<Assembly> _assemblies;

            public AssemblyResourceLoader(List<Assembly> assemblies)
            {
                _assemblies = assemblies;
            }

            public bool ResourceExists(string resourcePath)
            {
                // This is an exact, case-sensitive match on full manifest names, and the names are
                // re-read on every call.
                return _assemblies.Any(a => a.GetManifestResourceNames().Contains(resourcePath));
            }

            public void GetResourceStream(string resourcePath, Action<Stream> streamAction)
            {
                // First throws when no assembly holds the path, which is why GetTextResource
                // checks ResourceExists beforehand. If several assemblies hold it, the earliest in
                // the list wins. The stream is disposed as soon as streamAction returns, so the
                // action must finish reading inside.
                using (var stream = _assemblies.First(a => a.GetManifestResourceNames().Contains(resourcePath)).GetManifestResourceStream(resourcePath))
                {
                    streamAction(stream);
                }
            }

            public string GetTextResource(string resourcePath)
            {
                // A missing resource gives null instead of an exception.
                string text = null;
                if (ResourceExists(resourcePath))
                {
                    GetResourceStream(resourcePath, stream => text = new StreamReader(stream).ReadToEnd());
                }

                return text;
            }
        }
    }
}
