// Stand-in for Android.App.Activity (Mono.Android). The host sets Intent, then runs the lifecycle
// through the Perform* methods; SetContentView(int) inflates the app's layout into ContentView;
// Finish and StartActivity go to the host through Application's events; PerformCreateOptionsMenu
// gives the host the items that OnCreateOptionsMenu adds (ToString is the title).
namespace Android.App
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using Android.OS;
    using Android.Views;

    public class Activity : Context
    {
        private LayoutInflater layoutInflater;
        private FragmentManager fragmentManager;

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public View ContentView { get; private set; }

        public LayoutInflater LayoutInflater
        {
            get { return layoutInflater ?? (layoutInflater = new LayoutInflater(this)); }
        }

        public FragmentManager FragmentManager
        {
            get { return fragmentManager ?? (fragmentManager = new FragmentManager()); }
        }

        public virtual void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.Inflate(layoutResID, null));
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public T FindViewById<T>(int id) where T : View
        {
            if (ContentView == null)
            {
                // Throws here, where Android returns null for a view that cannot be found.
                throw new InvalidOperationException(GetType().Name + " has no content view");
            }

            return ContentView.FindViewById<T>(id);
        }

        public void RunOnUiThread(Action action)
        {
            // Always posts, even from the UI thread, unlike Android, which runs the action at once
            // when already on it.
            Application.SynchronizationContext.Post(state => action(), null);
        }

        public void Finish()
        {
            IsFinishing = true;
            Application.OnActivityFinishing(this);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            StartActivity(intent);
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>
        /// Always false here; Android's default navigates to a declared parent activity and then
        /// returns true.
        /// </summary>
        public virtual bool OnNavigateUp()
        {
            return false;
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        public void PerformStart()
        {
            OnStart();
        }

        public void PerformResume()
        {
            OnResume();
        }

        public void PerformPause()
        {
            OnPause();
        }

        public void PerformStop()
        {
            OnStop();
        }

        public void PerformDestroy()
        {
            OnDestroy();
        }

        public IList<IMenuItem> PerformCreateOptionsMenu()
        {
            var menu = new OptionsMenu();
            // The return value is ignored, so items come back even when OnCreateOptionsMenu
            // returns false, which hides the menu on Android.
            OnCreateOptionsMenu(menu);
            return menu.Items;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        private sealed class OptionsMenu : IMenu
        {
            public readonly List<IMenuItem> Items = new List<IMenuItem>();

            public IMenuItem Add(string title)
            {
                var item = new OptionsMenuItem(title);
                Items.Add(item);
                return item;
            }
        }

        private sealed class OptionsMenuItem : IMenuItem
        {
            private readonly string title;

            public OptionsMenuItem(string title)
            {
                this.title = title;
            }

            public void SetShowAsAction(ShowAsAction actionEnum)
            {
            }

            public IMenuItem SetIcon(int iconRes)
            {
                return this;
            }

            public override string ToString()
            {
                return title;
            }
        }
    }
}
