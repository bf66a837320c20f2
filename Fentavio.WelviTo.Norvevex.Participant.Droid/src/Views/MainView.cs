/*
 * Builds the main screen once, in OnCreate. The layout and toolbar come first, then one fragment
 * per tab is made from the main view model's child view models. Each fragment lives as long as the
 * activity, so pressing a tab swaps the same instance into the content frame. The drawer's rows
 * and its click handler share one order of headings. A messenger subscription rebuilds those
 * headings, and the dashboard is shown first.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Norvevex.Follower.Droid.Utils;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    /// <summary>
    /// The main screen: the tabs show the main view model's fragments in the content frame, the
    /// drawer opens the information and the settings, whose closing sets the drawer's headings again.
    /// </summary>
    [Activity(Label = "MainView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class MainView : MvxActionBarActivity
    {
        /// <summary>
        /// Held for the activity's lifetime because MvvmCross messenger subscriptions are weak by
        /// default and end once their token is collected.
        /// </summary>
        private MvxSubscriptionToken _closeToken;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Must come before every FindViewById below, since the toolbar, tab buttons and drawer
            // are all looked up in this layout.
            SetContentView(Resource.Layout.MainView);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));

            // Assumes the bound view model is a MainViewModel; any other type throws
            // InvalidCastException here.
            var model = (MainViewModel)ViewModel;
            // Kept in a variable because it is both the first tab and the initial content shown at
            // the end of OnCreate.
            var dashboard = new DashboardOverviewView { ViewModel = model.DashboardOverview };
            Tab(Resource.Id.tab_dashboard, dashboard);
            Tab(Resource.Id.tab_route, new RouteOverviewView { ViewModel = model.RouteOverview });
            Tab(Resource.Id.tab_friends, new FriendOverviewView { ViewModel = model.FriendOverview });
            Tab(Resource.Id.tab_status, new StatusOverviewView { ViewModel = model.StatusOverview });
            Tab(Resource.Id.tab_alert, new AlertOverviewView { ViewModel = model.AlertOverview });

            var drawer = FindViewById<ListView>(Resource.Id.left_drawer);
            SetDrawerHeadings();
            // Relies on the row order built in SetDrawerHeadings: position 0 runs the information
            // command, and any other position, e.g. 1, runs the settings command.
            drawer.ItemClick += (sender, e) => (e.Position == 0 ? model.InformationOverviewCommand : model.ConfigurationCommand).Execute(null);

            // The settings screen may have changed the language when it closes.
            _closeToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<ConfigurationViewCloseRequest>>(message => RunOnUiThread(SetDrawerHeadings));
            // Runs on every OnCreate, so a recreated activity starts on the dashboard again.
            Show(dashboard);
        }

        /// <summary>The drawer's headings, from the text source in its current language.</summary>
        private void SetDrawerHeadings()
        {
            var model = (MainViewModel)ViewModel;
            // A new adapter is set on each call so every heading is fetched again from the text
            // source; the list order fixes the positions the click handler in OnCreate uses.
            FindViewById<ListView>(Resource.Id.left_drawer).Adapter = new NorvevexDrawerAdapter(this, new List<MenuItem>
            {
                new MenuItem { Heading = model.TextSource.GetText("Information") },
                new MenuItem { Heading = model.TextSource.GetText("Settings") }
            });
        }

        private void Tab(int buttonId, MvxFragment fragment)
        {
            // The same fragment instance is reused on every press, keeping its view model.
            FindViewById<Button>(buttonId).Click += (sender, e) => Show(fragment);
        }

        private void Show(MvxFragment fragment)
        {
            // Replace removes whatever fragment is in the content frame and adds this one; Commit
            // schedules the change rather than running it at once.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }
    }
}
