/*
 * Gives an AppCompat action-bar activity the MvvmCross view members: a binding context made in the
 * constructor, DataContext and ViewModel properties that go through it, and a SetContentView that
 * inflates layouts with bindings. The second class raises events around OnCreate, OnResume and
 * OnDestroy for the listeners that AddEventListeners registers in the constructor.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid.Utils
{
    public class MvxActionBarActivity : MvxActionBarEventSourceActivity, IMvxAndroidView
    {
        public IMvxBindingContext BindingContext { get; set; }

        public MvxActionBarActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
            // Listeners are added in the constructor, so they are in place before OnCreate raises
            // CreateWillBeCalled.
            this.AddEventListeners();
        }

        #region IMvxDataConsumer Members

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { this.BindingContext.DataContext = value; }
        }

        #endregion

        #region IMvxAndroidView Members

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            // The setter stores the view model as the data context, then calls the OnViewModelSet
            // hook; the getter returns null when the data context is not a view model.
            set
            {
                this.DataContext = value;
                OnViewModelSet();
            }
        }

        #endregion

        #region IMvxOnStartActivityForResult Members

        public void MvxInternalStartActivityForResult(Intent intent, int requestCode)
        {
            StartActivityForResult(intent, requestCode);
        }

        #endregion

        /// <summary>
        /// Layouts set by resource id are inflated through BindingInflate and passed to the View
        /// overload, so their bindings are attached.
        /// </summary>
        public override void SetContentView(int layoutResId)
        {
            View view = this.BindingInflate(layoutResId, null);
            SetContentView(view);
        }

        #region MvxFragmentActivity

        protected virtual void OnViewModelSet()
        {
        }

        #endregion
    }
}

namespace Cirrious.CrossCore.Droid.Views
{
    /// <summary>
    /// An action-bar activity that raises its lifecycle as events, as MvvmCross's event-source
    /// activity does, for MvxActionBarActivity's view model and top-activity tracking.
    /// </summary>
    public class MvxActionBarEventSourceActivity : ActionBarActivity, IMvxEventSourceActivity
    {
        public event EventHandler CreateWillBeCalled;

        public event EventHandler ResumeCalled;

        public event EventHandler DestroyCalled;

        /// <summary>
        /// CreateWillBeCalled fires before base.OnCreate, ResumeCalled after base.OnResume, and
        /// DestroyCalled before base.OnDestroy.
        /// </summary>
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
