/*
 * Base class for observable models that adds localized text lookup on top of MvvmCross property
 * change notification.
 */
using Fentavio.WelviTo.Fma.Mvx.Language;
using Cirrious.MvvmCross.Localization;
using Cirrious.MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Fentavio.WelviTo.Fma.Mvx.Observable
{
    /// <summary>
    /// This observable base extends MvxNotifyPropertyChanged.
    /// </summary>
    public abstract class ObservableBase : MvxNotifyPropertyChanged
    {
        public IMvxLanguageBinder TextSource
        {
            // A new binder is built on each access, keyed by the runtime class name, so a
            // SyncProgress looks up its texts under "SyncProgress".
            get { return new MvxLanguageBinder(FmaTextProvider.GeneralNamespace, GetType().Name); }
        }

        public IMvxLanguageBinder SharedTextSource
        {
            // Unlike TextSource, this binder uses the shared namespace, so every derived class
            // gets the same texts.
            get { return new MvxLanguageBinder(FmaTextProvider.GeneralNamespace, FmaTextProvider.SharedNamespace); }
        }

        [System.Obsolete("Use SetProperty")]
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string name = "")
        {
            // Equal values return false without raising PropertyChanged; the caller's property
            // name fills name when none is given.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(name);

            return true;
        }
    }
}
