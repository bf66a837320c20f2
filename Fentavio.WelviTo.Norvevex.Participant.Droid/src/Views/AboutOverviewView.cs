/*
 * Shows the about text from the view model as HTML in a web view, under a toolbar with an up
 * arrow. On creation it sets the title from the view model's text source. Only when the about data
 * exists does it configure the web view and load the text. The up button and every options menu
 * item both dispose the web view and finish the activity.
 */
using Android.App;
using Android.Webkit;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Fentavio.WelviTo.Norvevex.Participant.Droid.Utils;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    [Activity(Icon = "@drawable/ic_launcher", Label = "AboutOverviewView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AboutOverviewView : MvxActionBarActivity
    {
        private WebView _webView;

        public AboutOverviewView()
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.AboutOverviewView);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _webView = FindViewById<WebView>(Resource.Id.routeformation_webview);

            // With any other view model type, the title keeps its default and the web view stays
            // empty.
            if(ViewModel is AboutOverviewViewModel)
            {
                SupportActionBar.Title = (ViewModel as AboutOverviewViewModel).TextSource.GetText("Title");
            
                if ((ViewModel as AboutOverviewViewModel).AboutObservable != null)
                {
                    var Text = (ViewModel as AboutOverviewViewModel).AboutObservable.Text;

                    _webView.Settings.DefaultTextEncodingName = "utf-8";
                    _webView.Settings.JavaScriptEnabled = true;
                    _webView.SetBackgroundColor(Android.Graphics.Color.Transparent);

                    _webView.SetWebViewClient(new NorvevexWebViewClient());
                    // With a null base URL and inline HTML, relative links and images in the text
                    // have no base to resolve against.
                    _webView.LoadDataWithBaseURL(null, Text, "text/html", "utf-8", null);
                }
            }
        }

        /// <summary>
        /// Called when [up button pressed].
        /// </summary>
        public override bool OnNavigateUp()
        {
            if (_webView != null)
            {
                _webView.Dispose();
            }

            Finish();
            return base.OnNavigateUp();
        }

        /// <summary>
        /// Every menu item, not only home, closes the screen here.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (_webView != null)
            {
                _webView.Dispose();
            }

            Finish();
            return base.OnOptionsItemSelected(item);
        }
    }
}
