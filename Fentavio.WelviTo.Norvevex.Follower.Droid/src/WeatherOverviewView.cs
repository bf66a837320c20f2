/*
 * Android activity that shows the weather overview layout, uses its toolbar as the action bar, and
 * closes itself when the up button is pressed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Fentavio.WelviTo.Norvevex.Follower.Droid.Utils;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    [Activity(Label = "WeatherOverviewView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class WeatherOverviewView : MvxActionBarActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.WeatherOverviewView);
            // This comes after SetContentView because FindViewById searches the layout set there.
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnNavigateUp()
        {
            // Finish runs before the base call, so this activity is closed when up is pressed.
            Finish();
            return base.OnNavigateUp();
        }
    }
}
