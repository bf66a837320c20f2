/*
 * Sets the almanac layout, installs the layout's toolbar as the action bar with an up arrow, and
 * closes the activity either on up navigation or on any options item.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using Fentavio.WelviTo.Norvevex.Follower.Droid.Utils;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// Almanac screen whose content comes from its MvvmCross view model; this class sets its layout
    /// and toolbar and handles leaving.
    /// </summary>
    [Activity (Label = "AlmanacOverviewView",
		Theme = "@style/Theme.Vierdaagse",
		ScreenOrientation = ScreenOrientation.Portrait,
		Icon="@drawable/ic_launcher"
	)]			
	public class AlmanacOverviewView : MvxActionBarActivity
	{
		public AlmanacOverviewView()
		{
		}
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.AlmanacOverviewView);
			SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
		}

		public override bool OnNavigateUp()
		{
			Finish();
			return base.OnNavigateUp();
		}
		/// <summary>
		/// Every options item, not only home, finishes the activity before the base handler's
		/// result is returned.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Finish();
			return base.OnOptionsItemSelected(item);
		}
	}
}
