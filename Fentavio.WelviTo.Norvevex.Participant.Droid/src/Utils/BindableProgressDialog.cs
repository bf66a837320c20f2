using Android.App;
using Android.Content;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Utils
{
	/// <summary>
	/// Bindable progress dialog
	/// </summary>
	public class BindableProgressDialog
    {
		/// <summary>
		/// The dialog
		/// </summary>
        private ProgressDialog _dialog;
		/// <summary>
		/// Context
		/// </summary>
		private readonly Context _context;

		/// <summary>
		/// The title of the dialog
		/// </summary>
		private string _title;
		/// <summary>
		/// The message of the dialog
		/// </summary>
		private string _message;
		/// <summary>
		/// The message footer
		/// </summary>
		private string _messageFooter;

		/// <summary>
		/// Initializes a new instance of the <see cref="Fentavio.WelviTo.Norvevex.Participant.Droid.Utils.BindableProgressDialog"/> class.
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="message">Message</param>
		public BindableProgressDialog(Context context, string message)
		{
			_context = context;
			_title = string.Empty;
			_message = message;
			// The footer defaults to a single newline, so the shown message ends with a space and
			// a line break.
			_messageFooter = "\n";
		}
    
        /// <summary>
        /// Dialog message
        /// </summary>
		/// <value>The dialog message</value>
        public string Message
        {
            get
            {
                return _message; 
            }
			set
			{
				_message = value;
                SetMessage();
			}
        }

		/// <summary>
		/// Dialog message footer
		/// </summary>
		/// <value>The dialog message footer</value>
		public string MessageFooter
		{
			get
			{
				return _messageFooter;
			}
			set
			{
				_messageFooter = value;
				SetMessage();
			}
		}

		/// <summary>
		/// Sets the message
		/// </summary>
        private void SetMessage()
        {
			// Text changes made while hidden are only stored. Showing the dialog later passes
			// _message alone, without the footer.
			if (null != _dialog)
			{
				_dialog.SetMessage(_message + " " + _messageFooter);
			}
        }

		/// <summary>
		/// Gets or sets the title of the dialog
		/// </summary>
		/// <value>The title of the dialog</value>
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				if (null != _dialog)
				{
					_dialog.SetTitle(_title);
				}
			}
		}
    
        /// <summary>
        /// Property specifying wether the dialog should be visible or not
        /// </summary>
		/// <value><c>true</c> when the dialog is visible</value>
        public bool Visible
        {
            get
            {
                // Visibility is tracked only by whether a dialog instance is held, not by the
                // dialog's own state.
                return null != _dialog;
            }
			set
			{
                // Setting the same value twice does nothing, which also keeps the hide branch from
                // running with a null dialog.
                if (value == Visible)
                {
                    return;
                }
    
                if (value)
                {
					// Indeterminate and not cancelable, so only setting Visible to false removes
					// it.
					_dialog = ProgressDialog.Show(_context, _title, _message, true, false);
                }
                else
                {
                    // The reference is dropped after dismissing, so each show creates a new dialog.
                    _dialog.Dismiss();
                    _dialog = null;
                }
			}
        }
    }
}
