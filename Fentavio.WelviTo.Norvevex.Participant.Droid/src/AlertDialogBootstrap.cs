/*
 * Registers the alert dialog plugin loader through an MvvmCross plugin bootstrap action.
 */
using Cirrious.CrossCore.Plugins;
using MvvmCross.Plugins.AlertDialog;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    public class AlertDialogBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
