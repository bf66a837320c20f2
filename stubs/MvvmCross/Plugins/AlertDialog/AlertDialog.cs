// Stand-in for the portable half of the AlertDialog MvvmCross plugin (MvvmCross.Plugins.AlertDialog):
// the dialog contract and the loader of its platform half (MvvmCross.Plugins.AlertDialog.Droid).
namespace MvvmCross.Plugins.AlertDialog
{
    using System;
    using Cirrious.CrossCore.Plugins;

    public interface IAlertDialog
    {
        void ShowAlert(string message, Action buttonClicked = null, string buttonText = "");

        void ShowConfirm(string message, Action<bool> answer, string title = null, string okButton = "OK", string cancelButton = "Cancel");
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Cirrious.CrossCore.Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}

namespace MvvmCross.Plugins.AlertDialog.Abstractions
{
    internal static class NamespacePlaceholder
    {
    }
}
