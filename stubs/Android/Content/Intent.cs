// Stand-in for Android.Content.Intent (Mono.Android): keeps its action, data, MIME type, extras and
// the class it names (ComponentType, for the host to create).
namespace Android.Content
{
    using Android.Net;
    using Android.OS;

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private const string ActionChooser = "android.intent.action.CHOOSER";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context packageContext, System.Type type)
        {
            ComponentType = type;
        }

        public string Action { get; private set; }

        public Uri Data { get; private set; }

        public string Type { get; private set; }

        public System.Type ComponentType { get; private set; }

        public Bundle Extras { get; private set; }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);
        }

        public Intent SetType(string type)
        {
            // Android's SetType also clears any data set earlier, such as the Uri; this stub
            // leaves Data as it was.
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            return Put(name, value);
        }

        private Intent Put(string name, object value)
        {
            Extras = Extras ?? new Bundle();
            Extras.Put(name, value);
            return this;
        }
    }
}
