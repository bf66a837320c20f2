// Stand-in for Android.OS (Mono.Android): Bundle (a plain key-value store), IBinder and Binder.
namespace Android.OS
{
    using System.Collections.Generic;

    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> KeySet()
        {
            return values.Keys;
        }

        public Java.Lang.Object Get(string key)
        {
            object value;
            if (!values.TryGetValue(key, out value))
            {
                return null;
            }

            // Non-Java values come back in a private wrapper offering only ToString, where Xamarin
            // gives Java objects such as Java.Lang.String.
            return value as Java.Lang.Object ?? new Boxed(value);
        }

        public string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value as string : null;
        }

        internal void Put(string key, object value)
        {
            values[key] = value;
        }

        private sealed class Boxed : Java.Lang.Object
        {
            private readonly object value;

            public Boxed(object value)
            {
                this.value = value;
            }

            public override string ToString()
            {
                return value.ToString();
            }
        }
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Runtime
{
    // Only imported by the apps; a type must exist for the namespace to.
    internal static class Placeholder
    {
    }
}
