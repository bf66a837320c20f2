/*
 * Displays an almanac entry's text as HTML in a web view below a toolbar, with the title taken
 * from the view model's text source. The web view is looked up and loaded only when the view model
 * is an AlmanacDetailViewModel with non-null almanac data. Leaving through the up button or any
 * options menu item disposes the web view, if one was set, and finishes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;
using Fentavio.WelviTo.Norvevex.Participant.Droid.Utils;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    [Activity(Label = "AlmanacDetailView", Theme = "@style/Theme.Vierdaagse", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/ic_launcher")]
    public class AlmanacDetailView : MvxActionBarActivity
    {
        private WebView _webView;

        public AlmanacDetailView()
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.AlmanacDetailView);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            if (ViewModel is AlmanacDetailViewModel)
            {
                SupportActionBar.Title = (ViewModel as AlmanacDetailViewModel).TextSource.GetText("Title");
                
                if ((ViewModel as AlmanacDetailViewModel).AlmanacObservable != null)
                {
                    var text = (ViewModel as AlmanacDetailViewModel).AlmanacObservable.Text;

                    // The field is assigned only on this path and stays null otherwise; the null
                    // checks in the navigation handlers depend on that.
                    _webView = FindViewById<WebView>(Resource.Id.almanac_overview_webview);
                    _webView.Settings.DefaultTextEncodingName = "utf-8";
                    _webView.SetWebViewClient(new NorvevexWebViewClient());
                    _webView.Settings.JavaScriptEnabled = true;
                    _webView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                    // The inline HTML is loaded as UTF-8, and link navigation inside it goes to
                    // the client set above.
                    _webView.LoadDataWithBaseURL(null, text, "text/html", "utf-8", null);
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
        /// Any selected item, including home, disposes the web view and closes the screen.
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
