using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;

using Cirrious.CrossCore;

using NorvevexShared = Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using NorvevexSharedBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using NorvevexSharedEnum = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Business
{
    /// <summary>
    /// Handles signing in, re-validating a stored session and saving the server's participant into
    /// the session and local storage.
    /// </summary>
    public class Login
    {
        /// <summary>
        /// Validate if user is logged with a previous login and then validate
        /// </summary>
        /// <returns>Flag indicaing whether if verification was successfully completed or not</returns>
        public async Task<bool> ValidateLogin()
        {
            // This stays false when no session is activated. A failing Validate throws to the
            // caller instead of returning false.
            var isValid = false;

            if (ParticipantSessionState.Instance.IsActivated)
            {
                isValid = await Validate();
            }

            return isValid;
        }

        /// <summary>
        /// Login
        /// </summary>
        /// <param name="registrationNumber">Registration number</param>
        /// <param name="dateOfBirth">Participant date of birth</param>
        /// <param name="mobilePhoneNumber">Participant mobile phone</param>
        /// <returns>Business not throwing any exception</returns>
        public async Task LoginUser(string registrationNumber, DateTime dateOfBirth, string mobilePhoneNumber, string nickname, bool allowBeingFollowed, bool overrideRegistration)
        {
            ILoginService loginService = Mvx.Resolve<ILoginService>();

            NorvevexShared.Participant result = await loginService.Login(new NorvevexShared.RegisterRequest
                { 
                    DateOfBirth = dateOfBirth,
                    RegistrationNumber = registrationNumber, 
                    MobilePhoneNumber = mobilePhoneNumber,
                    Nickname = nickname,
                    AllowBeingFollowed = allowBeingFollowed,
                    OverrideRegistration = overrideRegistration
                });

            // Every login resets the filters to the T30, T40, T50 and M40 route types and the
            // Toilet, Resting, Viewpoint and Shop point types. Earlier selections are not kept.
            NorvevexSharedBusiness.SessionState.SelectedRouteTypes = new List<NorvevexSharedEnum.ERouteType>
                {
                    NorvevexSharedEnum.ERouteType.T30,
                    NorvevexSharedEnum.ERouteType.T40,
                    NorvevexSharedEnum.ERouteType.T50,
                    NorvevexSharedEnum.ERouteType.M40
                };
            NorvevexSharedBusiness.SessionState.SelectedPoiTypes = new List<NorvevexSharedEnum.EPoiType>
                {
                    NorvevexSharedEnum.EPoiType.Toilet,
                    NorvevexSharedEnum.EPoiType.Resting,
                    NorvevexSharedEnum.EPoiType.Viewpoint,
                    NorvevexSharedEnum.EPoiType.Shop
                };
            // The language goes through its number as a string. ToString("D") gives the numeric
            // value, and Enum.Parse maps that number onto ELocalizedLanguageCode, so both enums
            // must use the same numeric values.
            NorvevexSharedBusiness.SessionState.LocalizedLanguageCode = (NorvevexSharedEnum.ELocalizedLanguageCode)Enum.Parse(typeof(NorvevexSharedEnum.ELocalizedLanguageCode), result.Language.ToString("D"));
            NorvevexSharedBusiness.SessionState.ShouldShowHelpOverlay = true;

            // These three must be set before SetLoginResult, because it copies them onto the
            // returned participant before saving it.
            ParticipantSessionState.Instance.RegisteredParticipant = registrationNumber;
            ParticipantSessionState.Instance.DateOfBirth = dateOfBirth;
            ParticipantSessionState.Instance.MobilePhoneNumber = mobilePhoneNumber;

            NorvevexSharedBusiness.Language.SetLocalLanguage(NorvevexSharedBusiness.SessionState.LocalizedLanguageCode);

            await SetLoginResult(result);
        }

        /// <summary>
        /// Logout
        /// </summary>
        /// <returns>Business not throwing any exception</returns>
        public static async Task SignOut()
        {
            // Sign-out only persists the shared session state. Nothing is cleared here.
            await NorvevexSharedBusiness.SessionState.Persist();
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <returns>Flag indicaing whether if verification was successfully completed or not</returns>
        private async Task<bool> Validate()
        {
            ILoginService loginService = Mvx.Resolve<ILoginService>();

            // Only the stored registration number is sent. Birth date and phone number are not
            // checked again.
            NorvevexShared.Participant result = await loginService.Validate(
                new NorvevexShared.ValidateRequest { RegistrationNumber = ParticipantSessionState.Instance.RegisteredParticipant });
            await SetLoginResult(result);

            return true;
        }

        /// <summary>
        /// Save login result
        /// </summary>
        /// <param name="result">Participant entity</param>
        /// <returns>Business not throwing any exception</returns>
        public async Task SetLoginResult(NorvevexShared.Participant result)
        {
            ParticipantSessionState.Instance.RegisteredParticipantId = result.Id;
            NorvevexSharedBusiness.SessionState.App = NorvevexSharedEnum.EAppType.Participant;
            NorvevexSharedBusiness.SessionState.RegisteredParticipantWalkNumber = result.WalkNumber;
            NorvevexSharedBusiness.SessionState.RouteType = result.RouteType;

            // Session state is persisted before the participant entity is saved locally.
            await NorvevexSharedBusiness.SessionState.Persist();

            // The server's result is overwritten with the credentials kept in the session, so the
            // stored participant holds what the user entered.
            result.RegistrationNumber = ParticipantSessionState.Instance.RegisteredParticipant;
            result.DateOfBirth = ParticipantSessionState.Instance.DateOfBirth;
            result.MobilePhoneNumber = ParticipantSessionState.Instance.MobilePhoneNumber;
            Participant.Save(result);

            await Participant.PersistLocalAsync();
            // Subscribers are notified only after the local save has completed.
            Participant.PublishToSubscribers();
        }
    }
}
