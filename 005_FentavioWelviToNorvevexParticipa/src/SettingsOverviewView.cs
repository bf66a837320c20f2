using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;

using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Android.Support.V4.App;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.BindingContext;



namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// Activity that provides the settings overview
    /// Shown in the middle of the screen when the hamburger is selected and the settings is pressed
    /// </summary>
    [Activity(Label = "SettingsOverviewView")]
    public class SettingsOverviewView : MvxActivity
    {
        public SettingsOverviewView()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
