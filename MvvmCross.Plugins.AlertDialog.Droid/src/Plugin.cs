/*
 * Loading the plugin registers one shared MvxAlertDialog as the IAlertDialog singleton.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;

namespace MvvmCross.Plugins.AlertDialog.Droid
{
    public class Plugin
        : IMvxPlugin
    {
        public void Load()
        {
            Mvx.RegisterSingleton<IAlertDialog>(new MvxAlertDialog());
        }
    }
}
