/*
 * The presenter turns a view model's type name into a view name by replacing "ViewModel" with
 * "View", then looks that name up in this assembly under this namespace. Only if the type found is
 * an MvxFragment does it create the fragment on the UI thread, load its view model and place it in
 * MainView. Otherwise it falls back to normal activity navigation.
 */
using System.Globalization;
using Acr.MvvmCross.Plugins.DeviceInfo;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// Creates the core app with the device's language, after the plugins the core resolves
    /// (AlertDialog, device info, connectivity). A view model whose view is a fragment is shown in
    /// the main view.
    /// </summary>
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext)
            : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            // CurrentUICulture.Name is a culture tag such as "nl-NL".
            return new Core.App(CultureInfo.CurrentUICulture.Name);
        }

        protected override void InitializeLastChance()
        {
            MvvmCross.Plugins.AlertDialog.PluginLoader.Instance.EnsureLoaded();
            Mvx.RegisterSingleton<IDeviceInfoService>(new DeviceInfoService());
            MvxPlugins.ConnectivityManager.PluginLoader.Instance.EnsureLoaded();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            return new Presenter();
        }

        private class Presenter : MvxAndroidViewPresenter
        {
            public override void Show(MvxViewModelRequest request)
            {
                // Example: FriendDetailViewModel becomes
                // Fentavio.WelviTo.Norvevex.Follower.Droid.FriendDetailView. That type is an
                // activity, so it goes to base.Show. The view model's own namespace plays no part,
                // and every occurrence of "ViewModel" in the name is replaced.
                var fragmentType = GetType().Assembly.GetType(typeof(Setup).Namespace + "." + request.ViewModelType.Name.Replace("ViewModel", "View"));
                if (fragmentType == null || !typeof(MvxFragment).IsAssignableFrom(fragmentType))
                {
                    base.Show(request);
                    return;
                }

                // Fragment work is posted to the UI context. It requires MainView to have been
                // created already, since Current is read when the post runs.
                Application.SynchronizationContext.Post(state =>
                {
                    var fragment = (MvxFragment)System.Activator.CreateInstance(fragmentType);
                    // Null saved state means the view model is loaded freshly from the request.
                    fragment.ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
                    MainView.Current.Show(fragment);
                }, null);
            }
        }
    }
}
