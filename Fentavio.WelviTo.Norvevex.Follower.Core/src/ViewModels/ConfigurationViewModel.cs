/*
 * Lets the user pick a display language from every ELocalizedLanguageCode value and applies it on
 * save. The language in effect at construction is kept as a snapshot, because the
 * LocalizedLanguageCode property writes straight into SessionState. If saving finds a change, it
 * shows a notice, moves the last sync date back to DateTime.MinValue and awaits each content
 * area's language reset in turn. Every save then applies the language, persists the session,
 * closes this view model and publishes a close request over the messenger.
 */
namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    using BaseViewModel = Fma.Mvx.ViewModels.BaseViewModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Fentavio.WelviTo.Fma.Mvx.Message;
    using Shared.Core.Domain.Enums;
    using Shared.Core.Business;
    using Cirrious.MvvmCross.Plugins.Messenger;
    using MvvmCross.Plugins.AlertDialog;

    public class ConfigurationViewModel : BaseViewModel
    {
        private bool _isBusy;
        /// <summary>
        /// The save command compares against this snapshot, since the session value itself already
        /// holds the new choice.
        /// </summary>
        private ELocalizedLanguageCode _previousLanguageCode;

        public ConfigurationViewModel()
        {
            _previousLanguageCode = SessionState.LocalizedLanguageCode;
        }

        public ELocalizedLanguageCode LocalizedLanguageCode
        {
            get
            {
                return SessionState.LocalizedLanguageCode;
            }
            set
            {
                // Takes effect in session state at once, before the save command runs.
                SessionState.LocalizedLanguageCode = value;
                RaisePropertyChanged(() => LocalizedLanguageCode);
            }
        }

        public IList<string> LanguageStrings
        {
            get
            {
                var allLocalLanguageCodes = Enum.GetValues(typeof(ELocalizedLanguageCode)).Cast<ELocalizedLanguageCode>();
                // One string per enum value, in the order Enum.GetValues returns them, so list
                // index i matches the i-th value; "G" yields the member name used as the text key.
                return allLocalLanguageCodes.Select(languageCode => TextSource.GetText(languageCode.ToString("G"))).ToList();
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // A new command object is built each time this property is read.
                return new Cirrious.MvvmCross.ViewModels.MvxCommand(async () =>
                {
                    IsBusy = true;

                    if (_previousLanguageCode != LocalizedLanguageCode)
                    {
                        Cirrious.CrossCore.Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("LanguageChange"), () => {}, "Note");

                        // DateTime.MinValue lies before any real sync time.
                        SessionState.LastSyncDate = DateTime.MinValue;

                        // Each reset is awaited before the next one starts, so they run one after
                        // another and never overlap.
                        await About.ResetAfterLanguageChange();
                        await Alert.ResetAfterLanguageChange();
                        await Almanac.ResetAfterLanguageChange();
                        await News.ResetAfterLanguageChange();
                        await RouteInformation.ResetAfterLanguageChange();
                        await Weather.ResetAfterLanguageChange();
                    }

                    // Runs on every save, whether or not the language changed.
                    Language.SetLocalLanguage(LocalizedLanguageCode);

                    SessionState.LocalizedLanguageCode = LocalizedLanguageCode;
                    await SessionState.Persist();

                    Close(this);

                    // Passes a fresh CloseViewModelRequest in both constructor arguments.
                    Cirrious.CrossCore.Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<Shared.Core.Domain.CloseViewModelRequest>(new Shared.Core.Domain.CloseViewModelRequest(), new Shared.Core.Domain.CloseViewModelRequest()));
                });
            }
        }
    }
}
