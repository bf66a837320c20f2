/*
 * Shows route information with an image and a toolbar whose title comes from the view model's text
 * source. The activity feeds its touch events to a gesture detector, and the detector's listener
 * turns horizontal flings into the view model's next or previous route information commands. Up
 * navigation and any options item finish the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Fentavio.WelviTo.Norvevex.Follower.Droid.Utils;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
	[Activity (Label = "RouteInformationOverviewView",
		Theme = "@style/Theme.Vierdaagse",
		ScreenOrientation = ScreenOrientation.Portrait,
		Icon="@drawable/ic_launcher"
	)]			
	public class RouteInformationOverviewView : MvxActionBarActivity
	{
		private GestureListener _gestureListener;
		private GestureDetector _gestureDetector;

        public RouteInformationOverviewView()
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetContentView(Resource.Layout.RouteInformationView);
			
			var imageView = this.FindViewById<MvxImageView> (Resource.Id.image);
            // The image and the toolbar below are both drawn in software layers instead of
            // hardware layers.
            imageView.SetLayerType(LayerType.Software, null);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
            toolbar.SetLayerType(LayerType.Software, null);
            SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			this.SupportActionBar.Title = (this.ViewModel as RouteInformationOverviewViewModel).TextSource.GetText("Title");
			// The listener keeps a reference to this activity so it can call the private click
			// handlers.
			_gestureListener = new GestureListener (this);
			_gestureDetector = new GestureDetector (this, _gestureListener);
		}

		/// <summary>
		/// Each touch goes through the detector first; the detector's result is ignored and the
		/// base result is returned.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e){
			_gestureDetector.OnTouchEvent (e);
			return base.OnTouchEvent (e);
		}

		/// <summary>
		/// Called from GestureListener with a null sender and null args; it runs the view model
		/// command with a null parameter.
		/// </summary>
		private void BackClick(object sender, System.EventArgs e)
		{
            (this.ViewModel as RouteInformationOverviewViewModel).PreviousRouteInformationCommand.Execute(null);
		}
		private void NextClick(object sender, System.EventArgs e)
		{
            (this.ViewModel as RouteInformationOverviewViewModel).NextRouteInformationCommand.Execute(null);
		}
		public override bool OnNavigateUp()
		{
			Finish();
			return base.OnNavigateUp();
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Finish();
			return base.OnOptionsItemSelected(item);
		}

		private class GestureListener : GestureDetector.SimpleOnGestureListener
		{
			private RouteInformationOverviewView _parent;

			public GestureListener(RouteInformationOverviewView parent)
			{
				_parent = parent;
			}

			public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
			{
				// Example: a fling from x=400 to x=250 moves 150 (over 100), and with velocityX
				// -800 (beyond ±100) e1 lies right of e2, so NextClick runs. A rightward fling
				// runs BackClick, and a move of exactly 100 does nothing.
				if (System.Math.Abs(e1.GetX() - e2.GetX()) > 100)
				{
					if(velocityX > 100 || velocityX < -100){
						if (e1.GetX() > e2.GetX ()) {
							_parent.NextClick (null, null);
						} else {
							_parent.BackClick (null, null);
						}
					}
				}
				// True is returned for every fling, whether or not a command ran.
				return true;
			}
		}
	}
}
