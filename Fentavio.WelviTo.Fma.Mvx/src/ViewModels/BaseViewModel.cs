/*
 * Base view model that gives each screen localized text sources and a command that closes it.
 */
using System.Windows.Input;
using Fentavio.WelviTo.Fma.Mvx.Language;
using Cirrious.MvvmCross.Localization;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Fma.Mvx.ViewModels
{
    public abstract class BaseViewModel : MvxViewModel
    {
        public IMvxLanguageBinder TextSource
        {
            get
            {
                // The concrete subclass's type name picks the text section, so each view model
                // reads its own strings.
                return new MvxLanguageBinder(FmaTextProvider.GeneralNamespace, GetType().Name);
            }
        }

        public IMvxLanguageBinder SharedTextSource
        {
            get
            {
                return new MvxLanguageBinder(FmaTextProvider.GeneralNamespace, FmaTextProvider.SharedNamespace);
            }
        }

        public virtual ICommand GoBackCommand
        {
            get
            {
                // A new command is created on each get, and running it closes this view model.
                return new MvxCommand(() => Close(this));
            }
        }
    }
}
