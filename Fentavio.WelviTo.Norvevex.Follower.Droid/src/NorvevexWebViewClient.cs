/*
 * Hands tel:, http: and https: links from the web view to whichever app handles a view intent for
 * them, so none of them load inside the web view; any other URL, and a null one, loads there as
 * usual.
 */
using Android.Content;
using Android.Net;
using Android.Webkit;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    public class NorvevexWebViewClient : WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (url != null && url.StartsWith("tel:"))
            {
                view.Context.StartActivity(new Intent(Intent.ActionView, Uri.Parse(url)));
                return true;
            }
            else if (url != null && url.StartsWith("http://") || url != null && url.StartsWith("https://"))
            {
                view.Context.StartActivity(new Intent(Intent.ActionView, Uri.Parse(url)));
                return true;
            }
            return false;
        }
    }
}
