/*
 * Shows route information with an image and a toolbar, and lets the user step through entries by
 * swiping horizontally. Touch events that reach the activity go to a gesture detector. Its
 * listener turns a qualifying fling into the view model's next or previous command. The title
 * comes from the view model's text source, and the up button or any menu item finishes the
 * activity.
 */
using Android.App;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Fentavio.WelviTo.Norvevex.Participant.Droid.Utils;
using Android.Content.PM;
using Android.OS;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Content;
using System;
using Android.Graphics;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    [Activity(Icon = "@drawable/ic_launcher", Label = "RouteInformationOverviewView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait)]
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

            SetContentView(Resource.Layout.RouteInformationOverviewView);

            var image = FindViewById<MvxImageView>(Resource.Id.routeformation_image);
            // The image and the toolbar are both drawn with software layers rather than hardware
            // ones.
            image.SetLayerType(LayerType.Software, null);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetLayerType(LayerType.Software, null);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // This screen expects a RouteInformationOverviewViewModel; with any other type the
            // cast gives null and this line throws.
            SupportActionBar.Title = (ViewModel as RouteInformationOverviewViewModel).TextSource.GetText("Title");

            _gestureListener = new GestureListener(this);
            _gestureDetector = new GestureDetector(this, _gestureListener);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The detector is created only at the end of OnCreate, so touches that arrive before
            // then go straight to the base handler.
            if (_gestureDetector != null)
            {
                _gestureDetector.OnTouchEvent(e);
            }

            // The base result is returned whatever the detector did with the event.
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Despite the click-handler signature, this is called only from the fling listener, with
        /// null arguments.
        /// </summary>
        private void BackClick(Object sender, EventArgs e)
        {
            (ViewModel as RouteInformationOverviewViewModel).PreviousRouteInformationCommand.Execute(null);
        }

        private void NextClick(Object sender, EventArgs e)
        {
            (ViewModel as RouteInformationOverviewViewModel).NextRouteInformationCommand.Execute(null);
        }

        /// <summary>
        /// Called when [up button pressed].
        /// </summary>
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
                // A fling counts only when the pointer moved more than 100 pixels horizontally and
                // the horizontal speed is above 100 pixels per second in either direction.
                // Example: a start x of 400, an end x of 250 and a velocityX of -900 give a
                // 150-pixel right-to-left swipe, so NextClick runs.
                if (Math.Abs(e1.GetX() - e2.GetX()) > 100)
                {
                    if ((velocityX > 100 || velocityX < -100))
                    {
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

                // Returning true marks every fling as handled, including those that trigger no
                // command.
                return true;
            }
        }
    }
}
