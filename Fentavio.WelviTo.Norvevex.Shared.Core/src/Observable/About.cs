/*
 * Observable about entry with a title and a text, each raising change notification through
 * SetProperty under its property name.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class About : ObservableBase<Business.About>
    {
        /// <summary>
        /// Both fields start as empty strings, so a new instance reads as empty rather than null.
        /// </summary>
        string _title = string.Empty;
        string _text = string.Empty;

        public About() { }

        public string Title
        {
            get { return _title; }
            // The name string must match the property name for notifications to reach bound views.
            set { SetProperty(ref _title, value, "Title"); }
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value, "Text"); }
        }
    }
}
