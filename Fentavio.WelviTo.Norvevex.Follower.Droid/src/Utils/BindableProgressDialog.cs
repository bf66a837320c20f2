/*
 * Wraps an Android ProgressDialog behind plain properties so a data binding can show or hide it.
 * Setting Visible to true creates and shows an indeterminate, non-cancelable dialog; setting it to
 * false dismisses the dialog and drops the reference. Title, Message and MessageFooter are kept
 * while hidden and pushed to the dialog only while it is up.
 */
using Android.App;
using Android.Content;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid.Utils
{
    public class BindableProgressDialog
    {
        private ProgressDialog _dialog;
        private readonly Context _context;
        private string _title;
        private string _message;
        private string _messageFooter;

        public BindableProgressDialog(Context context, string message)
        {
            _context = context;
            _title = string.Empty;
            _message = message;
            // The default footer is a line break. It reaches the screen only when Message or
            // MessageFooter is set while the dialog is showing.
            _messageFooter = "\n";
        }

        public string Message
        {
            get { return _message; }
            set 
            {
                _message = value;
                SetMessage();
            }
        }

        public string MessageFooter
        {
            get { return _messageFooter; }
            set
            {
                _messageFooter = value;
                SetMessage();
            }
        }

        private void SetMessage()
        {
            if (_dialog != null)
            {
                // The text shown is the message, a space, then the footer, so "Loading" with the
                // default footer becomes "Loading \n".
                _dialog.SetMessage(_message + " " + _messageFooter);
            }
        }

        public string Title
        {
            get { return _title; }
            set 
            { 
                _title = value;

                if (_dialog != null)
                {
                    _dialog.SetTitle(_title);
                }
            }
        }

        public bool Visible
        {
            // Visibility is not stored separately; it is true exactly while a dialog instance is
            // held.
            get { return (_dialog != null); }
            set 
            {
                // Ignoring unchanged values means a second true does not stack another dialog, and
                // a false while hidden never reaches Dismiss on a null dialog.
                if (value == Visible)
                {
                    return;
                }

                if (value)
                {
                    // The first display uses only the title and message; the footer is added only
                    // by a later SetMessage.
                    _dialog = ProgressDialog.Show(_context, _title, _message, true , false );
                }
                else
                {
                    _dialog.Dismiss();
                    _dialog = null;
                }
            }
        }
    }
}
