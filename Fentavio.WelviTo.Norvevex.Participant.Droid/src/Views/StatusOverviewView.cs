using Android.App;
using Android.OS;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Binding.Droid;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;



namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    /// <summary>
    /// Fragment that provides the status overview
    /// Shown in the middle of the screen when the hamburger is selected and the status is pressed
    /// </summary>
	public class StatusOverviewView : MvxFragment
    {
        public StatusOverviewView()
        {
        }

        /// <summary>
        /// Called on creation of the view
        /// </summary>
        /// <param name="inflater">The layout inflation to be used</param>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            
            // BindingInflate binds the layout to the view model, which is why the base view is not
            // returned.
            var viewInflate = this.BindingInflate(Resource.Layout.StatusOverviewView, null);
            
            return viewInflate;
        }
	}
}
