/*
 * Fragments are built once in OnCreate, each bound to a child view model of the main view model,
 * and reused on every tab press. The static Current points at the latest created instance; the
 * presenter in Setup places fragment view models through it. Every fragment swap goes through Show
 * into one content frame. The close-request subscription lives as long as its token field.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Follower.Droid.Utils;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// The main screen: the tabs show the main view model's fragments in the content frame, the
    /// drawer opens the information and the settings, the menu refreshes; a close request brings
    /// the dashboard back and sets the drawer's headings again (the language may have changed).
    /// </summary>
    [Activity(Label = "MainView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class MainView : MvxActionBarActivity
    {
        private DashboardOverviewView _dashboard;
        /// <summary>
        /// The MvvmCross messenger holds subscriptions weakly by default, so this token must stay
        /// referenced or the subscription can be collected.
        /// </summary>
        private MvxSubscriptionToken _closeToken;

        /// <summary>
        /// Only OnCreate sets this, so after the activity is recreated it points at the newest
        /// instance.
        /// </summary>
        public static MainView Current { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // This is set before any fragment is shown, so the presenter can find this activity as
            // soon as setup runs.
            Current = this;
            SetContentView(Resource.Layout.MainView);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));

            var model = (MainViewModel)ViewModel;
            // The dashboard is kept in a field because both start-up and the close handler show
            // it.
            _dashboard = new DashboardOverviewView { ViewModel = model.DashboardOverview };
            Tab(Resource.Id.tab_dashboard, _dashboard);
            Tab(Resource.Id.tab_route, new RouteOverviewView { ViewModel = model.RouteOverview });
            Tab(Resource.Id.tab_friends, new FriendOverviewView { ViewModel = model.FriendOverview });
            Tab(Resource.Id.tab_alert, new AlertOverviewView { ViewModel = model.AlertOverview });

            var drawer = FindViewById<ListView>(Resource.Id.left_drawer);
            SetDrawerHeadings();
            // Position 0 runs the information command, and any other position runs the
            // configuration command. Both run with a null parameter.
            drawer.ItemClick += (sender, e) => (e.Position == 0 ? model.InformationOverviewCommand : model.ConfigurationCommand).Execute(null);

            // Messages are delivered on the publisher's thread, so the handler moves to the UI
            // thread before touching fragments or the drawer.
            _closeToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<CloseViewModelRequest>>(message => RunOnUiThread(() =>
            {
                Show(_dashboard);
                SetDrawerHeadings();
            }));
            Show(_dashboard);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Only this item exists, so OnOptionsItemSelected treats any selection as a refresh.
            menu.Add("Refresh").SetShowAsAction(ShowAsAction.Always);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            ((MainViewModel)ViewModel).ManualRefreshCommand.Execute(null);
            return true;
        }

        public void Show(MvxFragment fragment)
        {
            // Replace drops the current fragment and adds no back-stack entry, so Back does not
            // return to the previous tab. Commit is scheduled, not immediate.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        /// <summary>The drawer's headings, from the text source in its current language.</summary>
        private void SetDrawerHeadings()
        {
            var model = (MainViewModel)ViewModel;
            // A fresh adapter is built each time, so the headings are read again from the text
            // source in its current language.
            FindViewById<ListView>(Resource.Id.left_drawer).Adapter = new NorvevexDrawerAdapter(this, new List<MenuItem>
            {
                new MenuItem { Heading = model.TextSource.GetText("Information") },
                new MenuItem { Heading = model.TextSource.GetText("Settings") }
            });
        }

        private void Tab(int buttonId, MvxFragment fragment)
        {
            // The handler captures this fragment instance, so every press shows the same object
            // again.
            FindViewById<Button>(buttonId).Click += (sender, e) => Show(fragment);
        }
    }
}
