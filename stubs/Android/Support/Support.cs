// Stand-in for Android.Support V4 and V7 (the support libraries for Mono.Android): the support
// fragment, placed by a FragmentActivity's SupportFragmentManager, whose transaction runs the
// lifecycle (the fragment's view replaces the container's children); FragmentActivity;
// ActionBarActivity with its support action bar (set from a Toolbar; keeps its title); Toolbar.
namespace Android.Support.V4.App
{
    using Android.Content;
    using Android.Content.Res;
    using Android.OS;
    using Android.Views;

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; set; }

        public Resources Resources
        {
            get { return Activity == null ? null : Activity.Resources; }
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        private FragmentManager supportFragmentManager;

        public FragmentManager SupportFragmentManager
        {
            get { return supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this)); }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity activity;
        private Fragment shown;

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        internal void Replace(int containerViewId, Fragment fragment)
        {
            var container = activity.FindViewById<ViewGroup>(containerViewId);
            // The replaced fragment gets only OnPause and the new one no OnCreate or OnStart,
            // where Android runs the whole lifecycle.
            shown?.OnPause();
            fragment.Activity = activity;
            var view = fragment.OnCreateView(activity.LayoutInflater, container, null);
            container.RemoveAllViews();
            container.AddView(view);
            shown = fragment;
            fragment.OnResume();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private System.Action work;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            // Keeps only the last Replace, where an Android transaction queues every operation.
            work = () => manager.Replace(containerViewId, fragment);
            return this;
        }

        public int Commit()
        {
            // Runs at once and returns 0, where Android's commit is scheduled and returns a
            // back-stack id or a negative number.
            work?.Invoke();
            return 0;
        }
    }
}

namespace Android.Support.V4.View
{
    // Only imported by the apps; a type must exist for the namespace to.
    internal static class Placeholder
    {
    }
}

namespace Android.Support.V7.App
{
    using Android.Support.V4.App;
    using Android.Support.V7.Widget;

    public class ActionBarActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar)
        {
            // Ignores the toolbar, where Android wraps it, and makes a new bar each call, losing a
            // Title set before.
            SupportActionBar = new ActionBar();
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar()
        {
        }

        public string Title { get; set; }

        public bool DisplayHomeAsUpEnabled { get; private set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            DisplayHomeAsUpEnabled = showHomeAsUp;
        }
    }
}

namespace Android.Support.V7.Widget
{
    using Android.Content;
    using Android.Views;

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }
    }
}

namespace Android.Support.V4.Widget
{
    using Android.Content;
    using Android.Views;

    /// <summary>The drawer layout: its children are the content and the drawer.</summary>
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }
    }
}
