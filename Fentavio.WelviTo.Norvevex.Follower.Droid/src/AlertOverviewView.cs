/*
 * Fragment whose view is the alert overview layout, inflated by MvvmCross so its bindings attach
 * to this fragment's view model.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    public class AlertOverviewView : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is discarded; only the bound layout is returned.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.AlertOverviewView, null);
        }
    }
}
