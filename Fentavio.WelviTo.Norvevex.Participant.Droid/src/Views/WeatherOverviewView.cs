using Fentavio.WelviTo.Norvevex.Participant.Droid.Utils;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;


namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    /// <summary>
    /// Activity that provides an overview of the weather
    /// Shown in the middle of the screen when the hamburger is selected and the weather category is pressed
    /// </summary>
    [Activity(Label = "WeatherOverviewView", Icon = "@drawable/ic_launcher",
    ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.Vierdaagse")]
	public class WeatherOverviewView : MvxActionBarActivity
    {
        public WeatherOverviewView()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.WeatherOverviewView);
        }
        
        
        /// <summary>
        /// Finishes the activity so the up button returns to the screen that opened it.
        /// </summary>
        public override bool OnNavigateUp()
        {
            Finish();
            return base.OnNavigateUp();
        }
        
        /// <summary>
        /// Any options item, not only home, closes this screen.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Finish();
            return base.OnOptionsItemSelected(item);
        }
    }
}
