/*
 * Observable sync progress, where the message can be filled in from localized text through
 * SetMessage.
 */
using System.Linq.Expressions;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Fma.Mvx.Cms
{
    public class SyncProgress : ObservableBase
    {
        private int _progress;
        private string _message;

        public int Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        public void SetMessage(string message, params object[] args)
        {
            // The message is used as a text key looked up under this class's name, then formatted
            // with the arguments; the field is written directly, so the change notice fires even
            // when the text is unchanged.
            _message = string.Format(TextSource.GetText(message), args);
            RaisePropertyChanged(() => Message);
        }
    }
}
