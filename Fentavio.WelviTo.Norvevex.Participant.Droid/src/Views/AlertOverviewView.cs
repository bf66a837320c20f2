using System.Linq;

using Android.Content;
using Android.OS;
using Android.App;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Cirrious.MvvmCross.Binding.Droid;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;


using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Android.Support.V4.View;
using Android.Webkit;



namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    /// <summary>
    /// Fragment that provides the details of a selected alert
    /// Showns in the middle of the screen when an alert is pressed
    /// </summary>
	public class AlertOverviewView : MvxFragment
    {
        private WebView _webview;
        
        public AlertOverviewView ()
        {
            
        }

        /// <summary>
        /// Called on creation of the view
        /// </summary>
        /// <param name="inflater">The layout inflation to be used</param>
        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView (inflater, container, savedInstanceState);
            var viewInflater = this.BindingInflate (Resource.Layout.AlertOverviewView, null);

            //Fill the webview with html text from the server, this will capture the url click as a new pop up!
            if (ViewModel is AlertOverviewViewModel && (ViewModel as AlertOverviewViewModel).AlertObservable != null) {
                var content = (ViewModel as AlertOverviewViewModel).AlertObservable.Text;
                
                _webview = viewInflater.FindViewById<WebView> (Resource.Id.HtmlText);
                
                //Default settings
                _webview.Settings.DefaultTextEncodingName = "utf-8";
                
                //Load default text
                _webview.LoadDataWithBaseURL (null, content, "text/html", "utf-8", null);


                // The custom client decides how link clicks in the alert HTML are handled.
                _webview.SetWebViewClient (new NorvevexWebViewClient ());
                
                _webview.Settings.JavaScriptEnabled = true;
                                

                //Make background for webview transparent
                _webview.SetBackgroundColor (Android.Graphics.Color.Transparent);
            }
            return viewInflater;
        }

        public override void OnDestroy ()
        {
            // _webview is set only when an alert was loaded, so it can still be null here.
            if (_webview != null) {
                _webview.Dispose ();
            }
            
            base.OnDestroy ();
        }

    }
}
