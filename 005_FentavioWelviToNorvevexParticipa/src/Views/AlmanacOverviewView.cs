using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Fentavio.WelviTo.Norvevex.Participant.Droid.Utils;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
	/// <summary>
	/// Portrait only. There is no OnCreate override in this class.
	/// </summary>
	[Activity(Label = "AlmanacOverviewView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class AlmanacOverviewView : MvxActionBarActivity
    {
        public AlmanacOverviewView()
        {

        }

        /// <summary>
        /// Called when [up button pressed].
        /// </summary>
        public override bool OnNavigateUp()
        {
            // Up and every menu item both close the page.
            Finish();
            return base.OnNavigateUp();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Finish();
            return base.OnOptionsItemSelected(item);
        }
    }
}
