/*
 * Login screen: it inflates its layout and uses the toolbar as action bar, without an up arrow.
 * NoHistory drops it once another screen opens, so Back cannot return to it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    [Activity(Label = "LoginView", NoHistory = true, Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class LoginView : MvxActionBarActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.LoginView);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
        }
    }
}
