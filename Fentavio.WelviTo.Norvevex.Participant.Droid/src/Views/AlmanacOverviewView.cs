/*
 * Shows a portrait page whose content comes entirely from the AlmanacOverviewView layout; the
 * activity adds no bindings or handlers of its own beyond closing. Both navigation callbacks call
 * Finish before handing off to the base class.
 */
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
	/// Portrait only.
	/// </summary>
	[Activity(Label = "AlmanacOverviewView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class AlmanacOverviewView : MvxActionBarActivity
    {
        public AlmanacOverviewView()
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Unlike the other pages, no toolbar is made the support action bar here, so no up
            // button is enabled in code.
            SetContentView(Resource.Layout.AlmanacOverviewView);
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
