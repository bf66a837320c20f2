// Stand-in for Android.Content.Context (Mono.Android): StartActivity hands the intent to the host
// (Application.ActivityStarting); GetSystemService gives one shared manager per service name;
// BindService creates the service the intent names and hands its binder to the connection.
namespace Android.Content
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Content.Res;
    using Android.Locations;
    using Android.Net;

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string NotificationService = "notification";

        private static readonly Resources SharedResources = new Resources();

        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>
        {
            { ConnectivityService, new ConnectivityManager() },
            { LocationService, new LocationManager() },
            { NotificationService, new NotificationManager() },
        };

        public Resources Resources
        {
            get { return SharedResources; }
        }

        public virtual void StartActivity(Intent intent)
        {
            Application.OnActivityStarting(this, intent);
        }

        public bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            // Android connects asynchronously and reuses a running service; this stub creates a
            // new Service on every call, ignores the flags, and calls OnServiceConnected before
            // returning.
            var instance = (Service)System.Activator.CreateInstance(service.ComponentType);
            instance.OnCreate();
            conn.OnServiceConnected(new ComponentName(service.ComponentType.FullName), instance.OnBind(service));
            return true;
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            Java.Lang.Object service;
            return Services.TryGetValue(name, out service) ? service : null;
        }
    }

    [System.Flags]
    public enum Bind
    {
        AutoCreate = 1
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }
}
