using System;
using System.Collections.Generic;
using System.Linq;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Plugins.JsonLocalisation;

namespace Fentavio.WelviTo.Fma.Mvx.Language
{
    /// <summary>
    /// MvxTextProviderBuilder does not work properly.
    /// Create a custom version that uses the actual viewmodel class names
    /// as resource file names rather then the trimmed version
    /// </summary>
    public class FmaTextProviderBuilder : MvxTextProviderBuilder
    {
        public FmaTextProviderBuilder()
            : base(FmaTextProvider.GeneralNamespace, FmaTextProvider.RootFolderForResources)
        {
        }

        /// <summary>
        /// Keys are the full viewmodel class names, so each resource file must be named exactly
        /// after its viewmodel, with no suffix trimmed.
        /// </summary>
        protected override IDictionary<string, string> ResourceFiles
        {
            get
            {
                // ToDictionary throws if two assemblies hold viewmodels with the same class name.
                var vms = FmaTextProvider.ProjectAssemblies
                    .SelectMany(x => x.CreatableTypes().Where(t => t.Name.EndsWith("ViewModel")))
                    .ToDictionary(t => t.Name, t => t.Name);
                // Indexer assignment rather than Add, so a viewmodel already carrying one of these
                // names does not throw.
                vms[FmaTextProvider.SharedNamespace] = FmaTextProvider.SharedNamespace;
                vms["SyncProgress"] = "SyncProgress";
                return vms;
            }
        }
    }
}
