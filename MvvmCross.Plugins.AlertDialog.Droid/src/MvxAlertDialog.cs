/*
 * Shows Android alert and confirm dialogs on the current top activity, resolved through Mvx. Each
 * call posts its work to the application's synchronization context, so callers on any thread get a
 * dialog built on the UI thread, and the callbacks run only when a button is pressed.
 */
using Android.App;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

namespace MvvmCross.Plugins.AlertDialog.Droid
{
    public class MvxAlertDialog : IAlertDialog
    {
        protected Activity CurrentActivity
        {
            // This is resolved again on every access, so it returns whichever activity is on top
            // when the posted work runs, not when the call was made.
            get { return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; }
        }

        public void ShowConfirm(string message, System.Action<bool> answer, string title = null, string okButton = "OK", string cancelButton = "Cancel")
        {
            Application.SynchronizationContext.Post(ignored =>
            {
                var currentActivity = CurrentActivity;

                // With no activity on top, no dialog appears and answer is never invoked.
                if (currentActivity == null)
                    return;
	
                new Android.App.AlertDialog.Builder(currentActivity)
                    .SetMessage(message)
                    .SetTitle(title)
                    .SetPositiveButton(okButton, (sender, e) => { if (answer != null) answer(true); })
                    .SetNegativeButton(cancelButton, (sender, e) => { if (answer != null) answer(false); })
                    .Show();
            			
            }, null);
        }

        public void ShowAlert(string message, System.Action done = null, string title = "")
        {
            Application.SynchronizationContext.Post(ignored =>
            {
                var currentActivity = CurrentActivity;

                if (currentActivity == null)
                    return;
				
                new Android.App.AlertDialog.Builder(currentActivity)
                    .SetMessage(message)
                    .SetTitle(title)
                    .SetPositiveButton("OK", (x, y) => { if (done != null) done(); })
                    .Show();
            }, null);
        }     
    }
}
