// The stand-in device (stubs/AndroidHost): plays Android for one app. It creates the app's
// Application, starts its launcher activity, runs activities' lifecycles as the app starts and
// finishes them (an activity with NoHistory leaves the back stack once another opens over it),
// keeps the alert and the chooser of an intent for another app on screen, and acts as the user
// through text commands: tap, type, item, drawer, menu, ok, cancel, back, location, push,
// infowindow, show; text <id> gives the text of a view, also of a hidden one. Screen() prints the
// top activity's views that have an id, its newest map (lines and markers), the alert, the chooser
// and the notifications.
namespace AndroidHost
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Android.App;
    using Android.Content;
    using Android.Content.Res;
    using Android.Locations;
    using Android.Views;
    using Android.Widget;
    using PushSharp.Client;

    public class Device : IDisposable
    {
        private readonly List<Activity> _activities = new List<Activity>();
        private readonly List<string> _notifications = new List<string>();
        private Assembly _app;
        private string _chooser;

        public Device()
        {
            Application.SynchronizationContext = Ui;
            Application.ActivityStarting += OnActivityStarting;
            Application.ActivityFinishing += OnActivityFinishing;
            Application.DialogShown += OnDialogShown;
            Application.DialogHidden += OnDialogHidden;
            Application.NotificationPosted += OnNotificationPosted;
        }

        public void Dispose()
        {
            Application.ActivityStarting -= OnActivityStarting;
            Application.ActivityFinishing -= OnActivityFinishing;
            Application.DialogShown -= OnDialogShown;
            Application.DialogHidden -= OnDialogHidden;
            Application.NotificationPosted -= OnNotificationPosted;
        }

        public UiThread Ui { get; } = new UiThread();

        public AlertDialog Dialog { get; private set; }

        public Activity Top
        {
            get { return _activities.LastOrDefault(); }
        }

        /// <summary>Starts the app in the given assembly at its launcher activity.</summary>
        public void Launch(Assembly app)
        {
            _app = app;
            Application.ResourceType = app.GetTypes().Single(t => t.Name == "Resource" && !t.IsNested);
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Ui.Send(s =>
            {
                var applicationType = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t)) ?? typeof(Application);
                ((Application)Activator.CreateInstance(applicationType)).OnCreate();
                Start(new Intent(Application.Context, launcher));
            }, null);

            // A splash screen sets the app up off the UI thread, then opens the app's first screen.
            var end = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < end && typeof(Cirrious.MvvmCross.Droid.Views.MvxSplashScreenActivity).IsAssignableFrom(launcher) && (Top == null || Top.GetType() == launcher))
            {
                System.Threading.Thread.Sleep(50);
            }

            Settle();
        }

        /// <summary>Runs one command as the user and returns the screen after it.</summary>
        public string Run(string command)
        {
            var words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "text")
            {
                string text = null;
                Ui.Send(s => text = ((TextView)Find(words[1])).Text, null);
                return text + Environment.NewLine;
            }

            if (words.Length > 0)
            {
                Ui.Send(s => Act(words), null);
                Settle();
            }

            return Screen();
        }

        public View Find(string idName)
        {
            return Top.ContentView.FindViewById<View>(Resources.Id("Id", idName));
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            Ui.Send(s =>
            {
                screen.AppendLine("== " + (Top == null ? "(no activity)" : Top.GetType().Name) + " ==");
                if (Top?.ContentView != null)
                {
                    Print(Top.ContentView, screen, "  ");
                }

                var map = Map();
                if (map != null)
                {
                    screen.AppendLine("  [map] lines: " + string.Join(", ", map.Polylines.Select(l => l.Points + " points")) + "; markers: " + string.Join(", ", map.Markers.Select(m => m.Title)));
                }

                if (_chooser != null)
                {
                    screen.AppendLine("  [chooser] " + _chooser);
                }

                if (Dialog != null)
                {
                    screen.AppendLine("  [alert] " + Dialog.Title + ": " + Dialog.Message + " (" + string.Join(" / ", new[] { Dialog.PositiveButton, Dialog.NegativeButton }.Where(b => b != null).Select(b => b.Text)) + ")");
                }

                foreach (var notification in _notifications)
                {
                    screen.AppendLine("  [notification] " + notification);
                }

                // Each notification is listed on one screen only and then dropped. Android keeps a
                // notification in the shade until it is dismissed or cancelled.
                _notifications.Clear();
            }, null);
            return screen.ToString();
        }

        private void OnActivityStarting(Context context, Intent intent)
        {
            Ui.Post(s => Start(intent), null);
        }

        private void OnActivityFinishing(Activity activity)
        {
            Ui.Post(s => Finished(activity), null);
        }

        private void OnDialogShown(Dialog dialog)
        {
            Dialog = dialog as AlertDialog;
        }

        private void OnDialogHidden(Dialog dialog)
        {
            Dialog = Dialog == dialog ? null : Dialog;
        }

        private void OnNotificationPosted(int id, Notification notification)
        {
            _notifications.Add(notification.ContentTitle + ": " + notification.ContentText);
        }

        private void Settle()
        {
            Ui.WaitIdle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(20));
        }

        private void Act(string[] words)
        {
            switch (words[0])
            {
                case "tap":
                    Find(words[1]).PerformClick();
                    break;
                case "type":
                    ((TextView)Find(words[1])).Text = words.Length > 2 ? words[2] : string.Empty;
                    break;
                case "item":
                    PickItem((ListView)Find(words[1]), int.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "drawer":
                    PickItem((ListView)Find("left_drawer"), int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "menu":
                    Top.OnOptionsItemSelected(Top.PerformCreateOptionsMenu().Single(i => i.ToString() == words[1]));
                    break;
                case "ok":
                    Dialog.PositiveButton.PerformClick();
                    break;
                case "cancel":
                    Dialog.NegativeButton.PerformClick();
                    break;
                case "back":
                    if (Dialog != null)
                    {
                        // Back only hides the alert here. Android's back key cancels a dialog
                        // instead, and only one that is cancelable, which also calls its cancel
                        // listener.
                        Dialog.Hide();
                    }
                    else if (_chooser != null)
                    {
                        _chooser = null;
                    }
                    else
                    {
                        // Back finishes the top activity directly. Android calls the activity's
                        // OnBackPressed instead, so an override of it never runs here.
                        Top.Finish();
                    }

                    break;
                case "location":
                    var coordinates = (words[1] + " " + (words.Length > 2 ? words[2] : string.Empty)).Split(' ');
                    ((LocationManager)Application.Context.GetSystemService(Context.LocationService)).SetTestProviderLocation("gps", new Location("gps")
                    {
                        Latitude = double.Parse(coordinates[0], CultureInfo.InvariantCulture),
                        Longitude = double.Parse(coordinates[1], CultureInfo.InvariantCulture)
                    });
                    break;
                case "push":
                    var receiver = (BroadcastReceiver)Activator.CreateInstance(_app.GetTypes().Single(t => typeof(BroadcastReceiver).IsAssignableFrom(t)));
                    receiver.OnReceive(Application.Context, new Intent(GcmConstants.INTENT_FROM_GCM_MESSAGE).PutExtra("message", string.Join(" ", words.Skip(1))));
                    break;
                case "infowindow":
                    Map().ClickInfoWindow(string.Join(" ", words.Skip(1)));
                    break;
                case "show":
                    break;
                default:
                    throw new ArgumentException("Unknown command " + words[0]);
            }
        }

        /// <summary>The map of the newest map fragment of the top activity, if any.</summary>
        private Android.Gms.Maps.GoogleMap Map()
        {
            return Top?.FragmentManager.Fragments.OfType<Android.Gms.Maps.MapFragment>().LastOrDefault()?.Map;
        }

        private static void PickItem(ListView list, int position)
        {
            list.PerformItemClick(position < list.ChildCount ? list.GetChildAt(position) : null, position, position);
        }

        private void Start(Intent intent)
        {
            if (intent.ComponentType == null)
            {
                // An intent for another app: the phone offers the apps that take it, under the chooser's title.
                var target = intent.Extras?.Get(Intent.ExtraIntent) as Intent ?? intent;
                _chooser = intent.Extras?.GetString(Intent.ExtraTitle) + ": " + target.Extras?.GetString(Intent.ExtraSubject) + " / " + target.Extras?.GetString(Intent.ExtraText);
                return;
            }

            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            var previous = Top;
            // The activity beneath is only paused, never stopped, unlike Android, which also stops
            // an activity once a new one covers it.
            previous?.PerformPause();
            _activities.Add(activity);
            activity.PerformCreate(null);
            // Start runs even if OnCreate already called Finish. Android goes straight to
            // OnDestroy in that case, without OnStart or OnResume.
            activity.PerformStart();
            if (!activity.IsFinishing)
            {
                activity.PerformResume();
            }

            if (previous?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                previous.Finish();
            }
        }

        private void Finished(Activity activity)
        {
            if (!_activities.Remove(activity))
            {
                return;
            }

            // The finishing activity is stopped and destroyed before the one beneath resumes.
            // Android resumes that one first, and only then stops and destroys the finished one.
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
            Top?.PerformResume();
        }

        private static void Print(View view, StringBuilder screen, string indent)
        {
            if (view.Visibility == ViewStates.Gone)
            {
                return;
            }

            var name = view.Id == 0 ? null : Resources.Name("Id", view.Id);
            if (name != null)
            {
                screen.AppendLine(indent + name + " (" + view.GetType().Name + ")" + State(view));
            }

            var group = view as ViewGroup;
            for (var i = 0; group != null && i < group.ChildCount; i++)
            {
                if (view is ListView)
                {
                    screen.AppendLine(indent + "  [" + i + "]" + State(group.GetChildAt(i)));
                }

                Print(group.GetChildAt(i), screen, indent + "  ");
            }
        }

        private static string State(View view)
        {
            var state = new List<string>();
            if (view is TextView text && text.Text.Length > 0)
            {
                state.Add("\"" + text.Text + "\"");
            }

            if (view is CompoundButton button)
            {
                state.Add(button.Checked ? "checked" : "unchecked");
            }

            if (view is ImageView image && image.ImageResourceId != 0)
            {
                state.Add("image " + (Resources.Name("Drawable", image.ImageResourceId) ?? image.ImageResourceId.ToString(CultureInfo.InvariantCulture)));
            }

            if (!view.Enabled)
            {
                state.Add("disabled");
            }

            return state.Count == 0 ? string.Empty : " " + string.Join(", ", state);
        }
    }
}
