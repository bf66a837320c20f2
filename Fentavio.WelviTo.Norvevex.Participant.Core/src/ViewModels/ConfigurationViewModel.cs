/*
 * Backs the settings screen where the participant picks language, nickname, avatar and follow
 * permission. The avatar, nickname and follow properties read and write the shared
 * Presentation.Participant observable directly, so edits appear there before saving. The language
 * is held locally until saved. SaveCommand checks whether the language differs from the one
 * captured at construction and, if so, resets cached content in several business modules. It then
 * applies and persists the language, pushes the three participant values to the business entity,
 * the observable and the server, and finally closes the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Xamarin;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    public class ConfigurationViewModel : BaseViewModel
    {
        private bool _isBusy;

        /// <summary>
        /// Language in effect when the view model was built; SaveCommand compares against it to
        /// decide whether cached content must be reset.
        /// </summary>
        private ELocalizedLanguageCode _previousLanguageCode;

        public ConfigurationViewModel()
        {
            _previousLanguageCode = SessionState.LocalizedLanguageCode;
            LocalizedLanguageCode = SessionState.LocalizedLanguageCode;
		}

        private ELocalizedLanguageCode _localizedLanguageCode;
        public ELocalizedLanguageCode LocalizedLanguageCode
        {
            get { return _localizedLanguageCode; } 
            set
            { 
                _localizedLanguageCode = value; 
                RaisePropertyChanged(() => LocalizedLanguageCode);
            }
        }     

        public IList<string> AvatarIds
        {
            get
            {
                // Lists every EAvatar member in declaration order; the "G" format yields the
                // member name, so a member named X becomes the string "X".
                IEnumerable<EAvatar> avatars = Enum.GetValues(typeof(EAvatar)).Cast<EAvatar>();

                return avatars.Select(avatar => avatar.ToString("G")).ToList();
            }
        }

        public IList<string> LanguageStrings
        {
            get
            {
                IEnumerable<ELocalizedLanguageCode> languageCodes = Enum.GetValues(typeof(ELocalizedLanguageCode)).Cast<ELocalizedLanguageCode>();

                // Each language code's name is used as a localization key, so the list holds
                // translated display names in enum order.
                return languageCodes.Select(languageCode => TextSource.GetText(languageCode.ToString("G"))).ToList();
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

        private EAvatar _selectedAvatar;

        public EAvatar SelectedAvatar
        {
            // No local copy is kept: the value lives on the shared observable, so other views
            // bound to it see changes at once.
            get { return Presentation.Participant.Instance.ParticipantObservable.Avatar; }
            set
            {
                Presentation.Participant.Instance.ParticipantObservable.Avatar = value;
                RaisePropertyChanged(() => SelectedAvatar);
            }
        }

        private string _nickName;

        public string NickName
        {
            get { return Presentation.Participant.Instance.ParticipantObservable.Nickname; }
            set
            {
                Presentation.Participant.Instance.ParticipantObservable.Nickname = value;
                RaisePropertyChanged(() => NickName);
            }
        }

        private bool _allowBeingFollowed;

        public bool AllowBeingFollowed
        {
            get { return Presentation.Participant.Instance.ParticipantObservable.AllowBeingFollowed; }
            set
            {
                Presentation.Participant.Instance.ParticipantObservable.AllowBeingFollowed = value;
                RaisePropertyChanged(() => AllowBeingFollowed);
            }
        }
        
        public ICommand SaveCommand
        {
            get 
            {
                // A new command instance is built on every get; the async lambda is
                // fire-and-forget, so whoever executes the command does not wait for the save.
                return new MvxCommand(async () =>  
                {
                    try {
                    IsBusy = true;
                    Insights.Track("Configuration - SaveCommand");

                    if(_previousLanguageCode != LocalizedLanguageCode) {
                        // The alert is not awaited; the resets below start while it is still on
                        // screen.
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("LanguageChange"), () => {}, "Note");

                        // Sets the last sync date to the earliest DateTime value before the
                        // per-module resets run one after another.
                        SessionState.LastSyncDate = DateTime.MinValue;
                        await Shared.Core.Business.About.ResetAfterLanguageChange();
                        await Shared.Core.Business.Alert.ResetAfterLanguageChange();
                        await Shared.Core.Business.Almanac.ResetAfterLanguageChange();
                        await Shared.Core.Business.News.ResetAfterLanguageChange();
                        await Shared.Core.Business.RouteInformation.ResetAfterLanguageChange();
                        await Shared.Core.Business.Weather.ResetAfterLanguageChange();
                    }

                    // Applied on every save, even when the language is unchanged.
                    Shared.Core.Business.Language.SetLocalLanguage(LocalizedLanguageCode);

                    SessionState.LocalizedLanguageCode = LocalizedLanguageCode;
                    // Runs after the resets, so the stored language changes only once cached
                    // content has been cleared; a throwing reset skips this step.
                    await SessionState.Persist();


                    // Update participant entity
                    Business.Participant.UpdateParticipant(NickName, SelectedAvatar, AllowBeingFollowed);


                    // Update participant observable
                    Presentation.Participant.Instance.UpdateParticipant(NickName, SelectedAvatar, AllowBeingFollowed);

                    
                    // Save changes to server
                    await NorvevexSocket.SaveParticipantInfo(Presentation.Participant.Instance.ParticipantObservable.Id, NickName, SelectedAvatar, AllowBeingFollowed);
                            
                    
                    // Close and the close-request message happen only after the server save
                    // succeeds; a NorvevexException leaves the screen open.
                    Close(this);

                    
                    // Built from two fresh ConfigurationViewCloseRequest objects; subscribers to
                    // MessageBase of that type receive it.
                    Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<ConfigurationViewCloseRequest>(new ConfigurationViewCloseRequest(), new ConfigurationViewCloseRequest()));
                    }  catch(Shared.Core.NorvevexException e) {
                        // IsBusy is cleared only on NorvevexException; other exceptions escape the
                        // async command with IsBusy still true.
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText(e.LocalizedErrorString), () => {}, string.Empty);
                        IsBusy = false;
                    }
                });
            }
        }
    }
}
