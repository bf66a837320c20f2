/*
 * Shows an about page whose toolbar title and HTML body come from an AboutOverviewViewModel.
 * OnCreate sets the layout and toolbar, then loads the view model's text into a WebView that uses
 * a NorvevexWebViewClient, runs JavaScript and has a transparent background. Up navigation and any
 * options item dispose that WebView, if one was created, and finish the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Graphics;
using Android.Webkit;
using Fentavio.WelviTo.Norvevex.Follower.Droid.Utils;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    [Activity (Label = "AboutOverviewView",
		Theme = "@style/Theme.Vierdaagse",
		ScreenOrientation = ScreenOrientation.Portrait,
		Icon="@drawable/ic_launcher"
	)]
	public class AboutOverviewView : MvxActionBarActivity
    {
		private WebView _webView;

		public AboutOverviewView()
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetContentView(Resource.Layout.AboutView);

			var toolbar = this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			this.SetSupportActionBar(toolbar);
			this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			string text;
			// If the view model is not an AboutOverviewViewModel or has no AboutObservable, no
			// title is set, no content loads and _webView stays null.
			var aboutViewModel = this.ViewModel as AboutOverviewViewModel;
			if (aboutViewModel != null)
			{
				this.SupportActionBar.Title = aboutViewModel.TextSource.GetText("Title");
				var aboutObservable = aboutViewModel.AboutObservable;
				if (aboutObservable != null)
				{
					text = aboutObservable.Text;

					_webView = FindViewById<WebView>(Resource.Id.webView1);
               _webView.Settings.DefaultTextEncodingName = "utf-8";
					// The HTML string is rendered with no base or history URL, using the same
					// UTF-8 encoding set as the default just above.
					_webView.LoadDataWithBaseURL(null, text, "text/html", "utf-8",null);
               _webView.SetWebViewClient(new NorvevexWebViewClient());
					_webView.Settings.JavaScriptEnabled = true;
					_webView.SetBackgroundColor(Color.Transparent);
				}
			}
		}

		public override bool OnNavigateUp()
		{
			if (_webView != null) {
            _webView.Dispose();
			}
			Finish();
			return base.OnNavigateUp();
		}
		/// <summary>
		/// Any menu item, not only home, disposes the WebView and closes the screen; the null guard
		/// covers the case where no content was loaded.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (_webView != null) {
            _webView.Dispose();
			}
			Finish();
			return base.OnOptionsItemSelected(item);
		}
	}
}
