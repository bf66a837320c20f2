/*
 * Sets the information layout and uses its toolbar as the action bar with an up arrow. Up
 * navigation and any options item finish the activity before passing control to the base handlers.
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
    /// Information screen whose content comes from its MvvmCross view model; this class sets its
    /// layout and toolbar and closes it.
    /// </summary>
    [Activity (Label = "InformationView",
		Theme = "@style/Theme.Vierdaagse",
		ScreenOrientation = ScreenOrientation.Portrait,
		Icon="@drawable/ic_launcher"
	)]			
	public class InformationView : MvxActionBarActivity
    {
		public InformationView()
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.InformationView);
			SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
		}

		public override bool OnNavigateUp()
		{
			Finish();
			return base.OnNavigateUp();
		}
		/// <summary>
		/// Whichever item was selected, the activity finishes and the base result is still
		/// returned.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Finish();
			return base.OnOptionsItemSelected(item);
		}
	}
}
