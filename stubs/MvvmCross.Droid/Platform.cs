// Stand-in for MvvmCross 3's Android platform pieces (Cirrious.CrossCore.Droid.Platform,
// Cirrious.MvvmCross.Droid.Platform, Cirrious.MvvmCross.Droid.Views): the current top activity, the
// main-thread dispatcher on the host's UI thread, the setup that registers the platform services
// (the view model loader among them), runs the app's bootstrap actions, registers its value
// converters and creates and initializes the app, and the presenter that opens the view XView of
// the setup's assembly for XViewModel and finishes the activity of a closed view model.
namespace Cirrious.CrossCore.Droid.Platform
{
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;

    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        /// <summary>The live activities, the one resumed last at the end.</summary>
        public static readonly List<Activity> Activities = new List<Activity>();

        public Activity Activity
        {
            get
            {
                lock (Activities)
                {
                    return Activities.LastOrDefault();
                }
            }
        }

        internal static void Resumed(Activity activity)
        {
            lock (Activities)
            {
                Activities.Remove(activity);
                Activities.Add(activity);
            }
        }

        internal static void Destroyed(Activity activity)
        {
            lock (Activities)
            {
                Activities.Remove(activity);
            }
        }
    }
}

namespace Cirrious.MvvmCross.Droid.Platform
{
    using System;
    using System.IO;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Converters;
    using Cirrious.CrossCore.Core;
    using Cirrious.CrossCore.Droid.Platform;
    using Cirrious.CrossCore.IoC;
    using Cirrious.CrossCore.Platform;
    using Cirrious.CrossCore.Plugins;
    using Cirrious.MvvmCross.Binding.Droid.BindingContext;
    using Cirrious.MvvmCross.Droid.Views;
    using Cirrious.MvvmCross.Plugins.File;
    using Cirrious.MvvmCross.Plugins.Messenger;
    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Views;

    public class MvxAndroidMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        public bool RequestMainThreadAction(Action action)
        {
            if (System.Threading.SynchronizationContext.Current == Application.SynchronizationContext)
            {
                action();
            }
            else
            {
                Application.SynchronizationContext.Post(state => action(), null);
            }

            return true;
        }
    }

    public abstract class MvxAndroidSetup
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        protected Context ApplicationContext { get; private set; }

        /// <summary>
        /// The app's private file folder: the setting NORVEVEX_FILES_DIR where set, else a folder
        /// per app under the user's local application data.
        /// </summary>
        protected virtual string FilesDir
        {
            get
            {
                // This stub takes its folder from the environment or from the user's local
                // application data. MvvmCross's file store plugin works in the Android app's own
                // files folder.
                return Environment.GetEnvironmentVariable("NORVEVEX_FILES_DIR")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Norvevex", GetType().Namespace);
            }
        }

        public void Initialize()
        {
            MvxSimpleIoCContainer.Initialize();
            Mvx.RegisterSingleton<IMvxTrace>(new MvxConsoleTrace());
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxAndroidMainThreadDispatcher());
            Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager());
            Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore(FilesDir));
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessenger());
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            MvxAndroidViewPresenter.ViewAssembly = GetType().Assembly;
            Mvx.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());

            var types = GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract).ToList();
            foreach (var bootstrap in types.Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t)))
            {
                ((IMvxBootstrapAction)Activator.CreateInstance(bootstrap)).Run();
            }

            // Here the app is created and initialized, and the converters are registered, after
            // InitializeLastChance. MvvmCross calls InitializeLastChance at the very end of setup,
            // after the app.
            InitializeLastChance();

            foreach (var converter in types.Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t)))
            {
                // Only the text "Converter" is removed, wherever it stands, so a FooValueConverter
                // registers as FooValue. MvvmCross also strips a ValueConverter suffix, which
                // gives Foo.
                MvxBindingEngine.Converters[converter.Name.Replace("Converter", string.Empty)] = (IMvxValueConverter)Activator.CreateInstance(converter);
            }

            CreateApp().Initialize();
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter()
        {
            return new MvxAndroidViewPresenter();
        }

        protected virtual void InitializeLastChance()
        {
        }
    }
}

namespace Cirrious.MvvmCross.Droid.Views
{
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using Android.App;
    using Android.Content;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Droid.Platform;
    using Cirrious.CrossCore.Platform;
    using Cirrious.MvvmCross.ViewModels;
    using Cirrious.MvvmCross.Views;

    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        /// <summary>
        /// The request is kept in this in-memory table keyed by the Intent object, not serialized
        /// into the intent's extras as in MvvmCross. An activity recreated from a new Intent
        /// therefore finds no request.
        /// </summary>
        private static readonly ConditionalWeakTable<Intent, MvxViewModelRequest> Requests = new ConditionalWeakTable<Intent, MvxViewModelRequest>();

        /// <summary>The assembly of the app's views: the setup's.</summary>
        internal static Assembly ViewAssembly { get; set; }

        /// <summary>The request an activity was started for, or null.</summary>
        public static MvxViewModelRequest RequestFor(Intent intent)
        {
            return intent != null && Requests.TryGetValue(intent, out var request) ? request : null;
        }

        public virtual void Show(MvxViewModelRequest request)
        {
            var name = request.ViewModelType.Name.Substring(0, request.ViewModelType.Name.Length - "Model".Length);
            var viewType = ViewAssembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Activity).IsAssignableFrom(t));
            if (viewType == null)
            {
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "MvxAndroidViewPresenter", "No activity " + name + " for " + request.ViewModelType.Name);
                return;
            }

            var intent = new Intent(Application.Context, viewType);
            Requests.Add(intent, request);
            Application.SynchronizationContext.Post(state => Application.Context.StartActivity(intent), null);
        }

        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
            var close = hint as MvxClosePresentationHint;
            Application.SynchronizationContext.Post(state =>
            {
                var activity = MvxAndroidCurrentTopActivity.Activities.ToList()
                    .LastOrDefault(a => close != null && (a as IMvxAndroidView)?.ViewModel == close.ViewModelToClose);
                activity?.Finish();
            }, null);
        }
    }
}
