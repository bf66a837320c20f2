/*
 * Start-up activity of the participant app: it shows the splash layout during setup, and NoHistory
 * keeps it out of the back stack afterwards.
 */
using Android.App;
using Android.Content.PM;
using Cirrious.MvvmCross.Droid.Views;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    [Activity(MainLauncher = true, NoHistory = true, Label = "Norvevex", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen()
            : base(Resource.Layout.SplashScreen)
        {
        }
    }
}
