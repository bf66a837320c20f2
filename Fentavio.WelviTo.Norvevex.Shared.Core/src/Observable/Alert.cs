/*
 * Observable alert with a title and a text. Each setter goes through SetProperty, which stores the
 * value and raises change notification under the given property name.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class Alert : ObservableBase<Business.Alert>
    {
        /// <summary>
        /// Initialised to empty strings, so a freshly built alert never shows null before its first
        /// assignment.
        /// </summary>
        string _title = string.Empty;
        string _text = string.Empty;

        public Alert() { }

        public string Title
        {
            get { return _title; }
            // If the property is renamed, this name string must change with it, or bindings stop
            // updating.
            set { SetProperty(ref _title, value, "Title"); }
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value, "Text"); }
        }
    }
}
