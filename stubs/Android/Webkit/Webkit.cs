// Stand-in for Android.Webkit (Mono.Android): a web view that keeps the page it is given (Data) and
// its client, for the host to show and to follow a link through; it renders nothing.
namespace Android.Webkit
{
    using Android.Content;
    using Android.Views;

    public class WebView : View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Data { get; private set; }

        public WebViewClient WebViewClient { get; private set; }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Data = data;
        }

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public string DefaultTextEncodingName { get; set; }

        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }
    }
}
