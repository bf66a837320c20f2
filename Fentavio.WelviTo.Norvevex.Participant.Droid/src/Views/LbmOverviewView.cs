using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Android.Support.V7.Widget;
using Fentavio.WelviTo.Norvevex.Participant.Droid.Utils;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
	/// <summary>
	/// View for the Lbm Overview ViewModel
	/// </summary>
	[Activity(
		Label = "LbmOverview",
		Icon = "@drawable/ic_launcher",
		Theme = "@style/Theme.Vierdaagse",
		ScreenOrientation = ScreenOrientation.Portrait)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class LbmOverviewView : MvxActionBarActivity, View.IOnTouchListener
	{
        /// <summary>
        /// Created in OnCreate, and it must exist before any touch arrives, because OnTouchEvent
        /// uses it without a null check.
        /// </summary>
        private GestureDetector _gestureDetector;

		/// <summary>
		/// Called when activity is created
		/// </summary>
		/// <param name="bundle">Bundle</param>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.LbmOverviewPage);

			var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar); 
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // This assumes the bound ViewModel is an LbmOverviewViewModel. Any other type makes
            // the cast null and throws here.
            SupportActionBar.Title = (ViewModel as LbmOverviewViewModel).TextSource.GetText("Title");

            // The listener keeps a reference to this activity so that a fling can call the private
            // BackClick and NextClick.
            var gestureListener = new GestureListener(this);
            _gestureDetector = new GestureDetector(this, gestureListener);

            var lbmListView = FindViewById<MvxListView>(Resource.Id.LbmOverViewListView);
            // Touches on the list are forwarded to the activity, so a swipe over the list also
            // pages the messages.
            lbmListView.SetOnTouchListener(this);
		}

        #region -= SwipeGestures =-

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Passes a touch on the list to the activity's touch handling
        /// </summary>
        /// <returns>The result of the activity's touch handling</returns>
        /// <param name="v">View</param>
        /// <param name="e">Motion event</param>
        public bool OnTouch(View v, MotionEvent e)
        {
            // Pass activity touch event to the gesture detector.
            return OnTouchEvent(e);
        }

		/// <summary>
		/// Called when a touch screen event was dispatched to this window
		/// </summary>
		/// <returns><c>true</c>, if touch event was dispatched to this window, <c>false</c> otherwise.</returns>
		/// <param name="e">Motion Event</param>
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Every event is fed to the detector, but its result is ignored and the base handler
            // decides the return value.
            _gestureDetector.OnTouchEvent(e);

            return base.OnTouchEvent(e);
        }

        private class GestureListener : GestureDetector.SimpleOnGestureListener
        {
            private readonly LbmOverviewView _parent;

            public GestureListener(LbmOverviewView parent)
            {
                _parent = parent;
            }

            /// <summary>
            /// A fling pages only when it moved more than 100 px horizontally and its horizontal
            /// speed is above 100 px/s either way. For example, a 150 px move at 80 px/s is
            /// ignored.
            /// </summary>
            public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                const int SwipeMinDistance = 100;
                var dx = Java.Lang.Math.Abs(e1.GetX() - e2.GetX());

                if (dx > SwipeMinDistance)
                {
                    const int SwipeThresholdVelocity = 100;
                    var dvx = velocityX;

                    if (dvx > SwipeThresholdVelocity || dvx < -SwipeThresholdVelocity)
                    {
                        // Finger moving right to left (start X greater than end X) goes to the
                        // next page, and left to right goes back.
                        if (e1.GetX() > e2.GetX())
                        {
                            _parent.NextClick(null, null);
                        }
                        else
                        {
                            _parent.BackClick(null, null);
                        }
                    }
                }

                // Always returns true, so every fling counts as handled, whether or not it paged.
                return true;
            }
        }

		/// <summary>
		/// Back click event
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		private void BackClick(object sender, EventArgs e)
        {
            // Checking the enabled flag stops a swipe from running the command when the matching
            // button is disabled.
            if ((ViewModel as LbmOverviewViewModel).PreviousButtonEnabled)
            {
                (ViewModel as LbmOverviewViewModel).PreviousLbmsCommand.Execute(null);
            }
        }

		/// <summary>
		/// Next click event
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
        private void NextClick(object sender, EventArgs e)
        {
            if ((ViewModel as LbmOverviewViewModel).NextButtonEnabled)
            {
                (ViewModel as LbmOverviewViewModel).NextLbmsCommand.Execute(null);
            }
        }

        #endregion

		/// <summary>
		/// Called when navigating up
		/// </summary>
		/// <returns><c>true</c>, if up was navigated, <c>false</c> otherwise.</returns>
		public override bool OnNavigateUp()
        {
            // Finish() comes before the base call, so going up always closes this activity instead
            // of navigating to a parent.
            Finish();
            return base.OnNavigateUp();
        }

		/// <summary>
		/// Called when an option item is selected
		/// </summary>
		/// <returns><c>true</c>, if options item is selected, <c>false</c> otherwise.</returns>
		/// <param name="item">Menu item</param>
		public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Any options item, including home, closes the activity.
            Finish();
            return base.OnOptionsItemSelected(item);
        }
	}
}
