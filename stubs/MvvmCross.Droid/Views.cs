// Stand-in for MvvmCross 3's Android views (Cirrious.CrossCore.Droid.Views,
// Cirrious.MvvmCross.Droid.Views, Cirrious.MvvmCross.Droid.Fragging.Fragments): activities that
// raise their lifecycle as events; AddEventListeners gives an activity the view model its start was
// requested for (loaded before OnCreate's body runs) and tracks the top activity; MvxActivity and
// MvxFragment bind their layouts to their view model; the splash screen runs the app's Setup off
// the UI thread, then the app start.
namespace Cirrious.CrossCore.Droid.Views
{
    using System;
    using Android.App;
    using Android.OS;

    public interface IMvxEventSourceActivity
    {
        event EventHandler CreateWillBeCalled;

        event EventHandler ResumeCalled;

        event EventHandler DestroyCalled;
    }

    public class MvxEventSourceActivity : Activity, IMvxEventSourceActivity
    {
        public event EventHandler CreateWillBeCalled;

        public event EventHandler ResumeCalled;

        public event EventHandler DestroyCalled;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            CreateWillBeCalled?.Invoke(this, EventArgs.Empty);
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            ResumeCalled?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnDestroy()
        {
            DestroyCalled?.Invoke(this, EventArgs.Empty);
            base.OnDestroy();
        }
    }
}

namespace Cirrious.MvvmCross.Droid.Views
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.App;
    using Android.OS;
    using Android.Views;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Droid.Platform;
    using Cirrious.CrossCore.Droid.Views;
    using Cirrious.MvvmCross.Binding.BindingContext;
    using Cirrious.MvvmCross.Binding.Droid.BindingContext;
    using Cirrious.MvvmCross.Droid.Platform;
    using Cirrious.MvvmCross.ViewModels;

    public interface IMvxAndroidView : IMvxBindingContextOwner
    {
        object DataContext { get; set; }

        IMvxViewModel ViewModel { get; set; }
    }

    public static class MvxActivityViewExtensions
    {
        public static void AddEventListeners(this IMvxEventSourceActivity activity)
        {
            activity.CreateWillBeCalled += (sender, e) =>
            {
                var view = sender as IMvxAndroidView;
                var request = MvxAndroidViewPresenter.RequestFor(((Activity)sender).Intent);
                if (view != null && view.ViewModel == null && request != null)
                {
                    // The saved state is passed as null, so a recreated activity's view model is
                    // not restored from its saved bundle as it is in MvvmCross.
                    view.ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
                }
            };
            activity.ResumeCalled += (sender, e) => MvxAndroidCurrentTopActivity.Resumed((Activity)sender);
            activity.DestroyCalled += (sender, e) => MvxAndroidCurrentTopActivity.Destroyed((Activity)sender);
        }
    }

    public class MvxActivity : MvxEventSourceActivity, IMvxAndroidView
    {
        public MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
            this.AddEventListeners();
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }

        public override void SetContentView(int layoutResID)
        {
            SetContentView(this.BindingInflate(layoutResID, null));
        }
    }

    public class MvxSplashScreenActivity : MvxEventSourceActivity
    {
        private readonly int _resourceId;

        protected MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
            this.AddEventListeners();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(_resourceId);

            var setupType = GetType().Assembly.GetTypes().Single(t => t.Name == "Setup" && typeof(MvxAndroidSetup).IsAssignableFrom(t));
            // Each creation of the splash screen builds a new Setup and runs Initialize again.
            // MvvmCross initializes its setup once per process through a singleton.
            var setup = (MvxAndroidSetup)Activator.CreateInstance(setupType, Application.Context);
            Task.Run(() => setup.Initialize()).ContinueWith(initialized =>
            {
                if (initialized.Exception != null)
                {
                    Console.Error.WriteLine(initialized.Exception);
                    return;
                }

                Mvx.Resolve<IMvxAppStart>().Start();
                Finish();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}

namespace Cirrious.MvvmCross.Droid.Fragging.Fragments
{
    using Android.OS;
    using Android.Views;
    using Cirrious.MvvmCross.Binding.BindingContext;
    using Cirrious.MvvmCross.Binding.Droid.BindingContext;
    using Cirrious.MvvmCross.ViewModels;

    public class MvxFragment : Android.Support.V4.App.Fragment, IMvxBindingContextOwner
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}
