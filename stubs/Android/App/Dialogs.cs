// Stand-in for Android.App's dialogs (Mono.Android): Show and Hide hand the dialog to the host
// (Application.DialogShown / DialogHidden), which reads Title, Message and the buttons and presses
// one with PerformClick; a pressed button hides the dialog, then runs its handler.
namespace Android.App
{
    using System;
    using Android.Content;
    using Android.Widget;

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public string Title { get; private set; }

        public bool IsShowing { get; private set; }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void Show()
        {
            IsShowing = true;
            Application.OnDialogShown(this);
        }

        public void Hide()
        {
            IsShowing = false;
            Application.OnDialogHidden(this);
        }

        /// <summary>Hides the dialog for good; the host shows a dismissed dialog no more than a hidden one.</summary>
        public void Dismiss()
        {
            Hide();
        }
    }

    public class AlertDialog : Dialog
    {
        private const int ButtonPositive = -1;
        private const int ButtonNegative = -2;

        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Message { get; private set; }

        public Button PositiveButton { get; private set; }

        public Button NegativeButton { get; private set; }

        public void SetMessage(string message)
        {
            Message = message;
        }

        private Button NewButton(string text, int which, EventHandler<DialogClickEventArgs> handler)
        {
            if (text == null)
            {
                return null;
            }

            var button = new Button(Context) { Text = text };
            button.Click += (sender, e) =>
            {
                Hide();
                handler?.Invoke(this, new DialogClickEventArgs(which));
            };
            return button;
        }

        public class Builder
        {
            private readonly Context context;
            private string title;
            private string message;
            private string positiveText;
            private string negativeText;
            private EventHandler<DialogClickEventArgs> positiveHandler;
            private EventHandler<DialogClickEventArgs> negativeHandler;

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positiveText = text;
                positiveHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negativeText = text;
                negativeHandler = handler;
                return this;
            }

            public AlertDialog Show()
            {
                var dialog = new AlertDialog(context);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.PositiveButton = dialog.NewButton(positiveText, ButtonPositive, positiveHandler);
                dialog.NegativeButton = dialog.NewButton(negativeText, ButtonNegative, negativeHandler);
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Indeterminate and cancelable are ignored here, unlike Android, which uses them for the
        /// progress style and the back key.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }
}
