/*
 * Observable almanac entry holding a title, a text and a letter, each raising change notification
 * through SetProperty.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class Almanac : ObservableBase<Business.Almanac>
    {
        /// <summary>
        /// Unlike About and Alert, these fields start as null until first set, so anything reading
        /// them should expect null.
        /// </summary>
        string _title, _text, _letter;

        public Almanac() { }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value, "Title"); }
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value, "Text"); }
        }

        public string Letter
        {
            get { return _letter; }
            // The string passed must match the property name for change notification to reach
            // bindings.
            set { SetProperty(ref _letter, value, "Letter"); }
        }
    }
}
