/*
 * Shows the news layout under a toolbar whose up arrow closes the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    [Activity(Label = "NewsOverviewView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class NewsOverviewView : MvxActionBarActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.NewsOverviewView);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnNavigateUp()
        {
            // Ends this activity before the base up handling runs, so up returns to whichever
            // screen opened it.
            Finish();
            return base.OnNavigateUp();
        }
    }
}
