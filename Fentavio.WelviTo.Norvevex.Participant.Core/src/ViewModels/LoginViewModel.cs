/*
 * A view model for the login screen: on construction it tries to restore an earlier registration
 * and, if that still validates, moves to the main view; otherwise it leaves the form open for
 * manual entry. Manual entry runs through LoginCommand, which checks the registration number,
 * passes the bound form values to Login.LoginUser and turns request failures into alerts. Both
 * paths use the _login instance that LoginAsync creates, so LoginAsync must run before the
 * command. IsBusy is set at the start of each path and cleared on each branch that stays on this
 * screen.
 */
using Cirrious.CrossCore;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Message;
using MvvmCross.Plugins.AlertDialog;
using Melrivan.Uncommon.Net;
using Xamarin;
using ParticipantBusiness = Fentavio.WelviTo.Norvevex.Participant.Core.Business.Participant;
using SessionState = Fentavio.WelviTo.Norvevex.Shared.Core.Business.SessionState;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    public class LoginViewModel : BaseViewModel
	{
		string _loginRegistrationNumber = string.Empty;
		/// <summary>
		/// Default birth date is 365 * 20 = 7300 days before now, which is slightly under 20
		/// calendar years because leap days are not counted.
		/// </summary>
		DateTime _loginDateOfBirth = DateTime.Now.Subtract(new TimeSpan(365 * 20, 0, 0, 0));
		string _loginMobilePhoneNumber; 
		string _loginNickname;
		string _errorMessage = string.Empty;
		bool _showErrorMessage;
		bool _allowBeingFollowed = true;
		bool _isBusy = false;
		string _loginMessage = string.Empty;
		Login _login;

		public LoginViewModel()
		{
		    // Not awaited: LoginAsync runs synchronously up to its first await, so _login is
		    // already assigned when the constructor returns.
		    LoginAsync();
		}

        /// <summary>
        /// Kept in a field so the handler can unsubscribe itself. The MvvmCross messenger also
        /// drops a subscription once its token is no longer referenced.
        /// </summary>
        MvxSubscriptionToken _participantToken;

	    public async Task LoginAsync()
		{
			IsBusy = true;
			_login = new Login();
			try
			{
				// A true result means the stored registration was accepted. The short delay runs
				// before navigation. A false result leaves the form for manual login.
				if (await _login.ValidateLogin())
				{
					await Task.Delay(500);
					ShowViewModel<MainViewModel>();
				}
				else
				{
					LoginNickname = "A. Nonymous";
					IsBusy = false;
				}
			}
			catch (UncommonRequestException rex)
			{
				// A 401 on restore means the saved registration is no longer valid: the stored
				// registration number and id are cleared and persisted, so the next start does not try the same
				// login again.
				if (rex.StatusCode == HttpStatusCode.Unauthorized)
				{
					Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoLongerValid"), () => { }, "Error");
					// The empty number and zero id are what the next start finds in place of the
					// old registration.
					ParticipantSessionState.Instance.RegisteredParticipant = string.Empty;
					ParticipantSessionState.Instance.RegisteredParticipantId = 0;
					LoginNickname = "A. Nonymous";
					// Not awaited, so the busy flag below clears without waiting for the save.
					SessionState.Persist().ConfigureAwait(false);
					IsBusy = false;
				}
				else if (ParticipantSessionState.Instance.IsActivated)
				{
					var messenger = Mvx.Resolve<IMvxMessenger>();
					_participantToken = messenger.Subscribe<MessageBase<ParticipantBusiness>>(async message =>
					{
						// Messages without a DomainEntity are ignored and the subscription stays
						// active, so only the first message carrying an entity logs in and
						// navigates.
						if (message.Object.DomainEntity != null)
						{
							messenger.Unsubscribe<MessageBase<ParticipantBusiness>>(_participantToken);
							await _login.SetLoginResult(message.Object.DomainEntity).ConfigureAwait(false);
							await Task.Delay(200).ConfigureAwait(false);
							ShowViewModel<MainViewModel>();
						}
					});
					// Not awaited. Navigation happens only through the subscription above, if a
					// matching message arrives.
					ParticipantBusiness.GetAsync().ConfigureAwait(false);
					Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, "Error");
				}
				else
				{
					Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, "Error");
					IsBusy = false;
				}
			}
		}

	    public string LoginRegistrationNumber 
		{
			get { return _loginRegistrationNumber; }
			set
			{
				_loginRegistrationNumber = value;
				RaisePropertyChanged(() => LoginRegistrationNumber);
			}
		}

		public string LoginMobilePhoneNumber
		{
			get { return _loginMobilePhoneNumber; }
			set
			{
				_loginMobilePhoneNumber = value;
				RaisePropertyChanged(() => LoginMobilePhoneNumber);
			}
		}

		public string LoginNickname
		{
			get { return _loginNickname; }
			set
			{
				_loginNickname = value;
				RaisePropertyChanged(() => LoginNickname);
			}
		}

		public string LoginMessage
		{
			get { return _loginMessage; }
			set 
			{ 
				_loginMessage = value;
				RaisePropertyChanged(() => LoginMessage);
			}
		}

		public DateTime LoginDateOfBirth
		{
			get { return _loginDateOfBirth; }
			set
			{
				_loginDateOfBirth = value;
				RaisePropertyChanged(() => LoginDateOfBirth);
			}
		}

		public bool AllowBeingFollowed
		{
			get { return _allowBeingFollowed; }
			set
			{
				_allowBeingFollowed = value;
				RaisePropertyChanged(() => AllowBeingFollowed);
			}
		}

		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				_errorMessage = value;
				RaisePropertyChanged(() => ErrorMessage);
			}
		}

		public bool ShowErrorMessage
		{
			get { return _showErrorMessage; }
			set
			{
				_showErrorMessage = value;
				RaisePropertyChanged(() => ShowErrorMessage);
			}
		}

        /// <summary>
        /// Read from TextSource on every access, not cached.
        /// </summary>
        public string LoadingText { get { return TextSource.GetText("LogingInMessage"); } }

		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				_isBusy = value;
				RaisePropertyChanged(() => IsBusy);
			}
		}

		/// <summary>
		/// Sends every bound form field. Navigation happens only if LoginUser completes without
		/// throwing; exceptions go to the catch blocks in LoginCommand.
		/// </summary>
		private async Task LoginUserAsync(bool overrideRegistration = false)
		{
			await
				_login.LoginUser(LoginRegistrationNumber, LoginDateOfBirth, LoginMobilePhoneNumber, LoginNickname, AllowBeingFollowed, overrideRegistration);
			ShowViewModel<MainViewModel>();
		}

	    public ICommand LoginCommand
	    {
	        get
	        {
	            // Each read of this property sets LoginMessage and builds a new command instance.
	            LoginMessage = TextSource.GetText("LogingInMessage");
	            return new MvxCommand(async () =>
	            {
	                IsBusy = true;
	                ShowErrorMessage = false;

	                Insights.Track("LoginCommand");

	                try
	                {
	                    // Blank or whitespace-only input is rejected before any request is sent.
	                    if (string.IsNullOrWhiteSpace(LoginRegistrationNumber))
	                    {
	                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("InformationIncorrect"), () => { }, "Error");
	                        IsBusy = false;
	                    }
	                    else
	                    {
	                        double registrationNumber;
	                        // Only checks that the text parses as a double. For example "12345"
	                        // passes and "12a45" fails. The parsed value is discarded and the
	                        // original string is sent. Parsing follows the current culture, so
	                        // forms like "1.5" or "1e3" may also pass.
	                        if (!double.TryParse(LoginRegistrationNumber, out registrationNumber))
	                        {
	                            Mvx.Resolve<IAlertDialog>()
	                                .ShowAlert(TextSource.GetText("InformationIncorrectInvalid"), () => { }, "Error");
	                            IsBusy = false;
	                        }
	                        else
	                        {
	                            await LoginUserAsync();
	                        }
	                    }
	                }
                    catch (UncommonRequestException rex)
	                {
	                    // Transport failures, a failed HTTP request or a timeout, are checked
	                    // before the status code, because these carry no meaningful response code.
	                    if (rex.RequestExceptionStatus == EUncommonRequestExceptionStatus.HttpRequestException ||
	                        rex.RequestExceptionStatus == EUncommonRequestExceptionStatus.UncommonTimeout)
	                    {
	                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, "Error");
	                        Insights.Track("LoginCommand - No Connection");
	                        IsBusy = false;
	                    }
	                    else if (rex.StatusCode == HttpStatusCode.NotFound ||
	                             rex.StatusCode == HttpStatusCode.BadRequest)
	                    {
	                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("InformationIncorrect"), () => { }, "Error");
	                        IsBusy = false;
	                    }
	                    else if (rex.StatusCode == HttpStatusCode.Unauthorized)
	                    {
	                        // On a 401 the user can retry with overrideRegistration set. OK
	                        // triggers the retry and Cancel only clears the busy flag. This
	                        // callback runs outside the enclosing try, so it has its own catch.
	                        Mvx.Resolve<IAlertDialog>().ShowConfirm(TextSource.GetText("NoLongerValidOverride"), async result =>
	                        {
	                            if (result)
	                            {
	                                try
	                                {
	                                    Insights.Track("LoginCommand - NoLongerValidOverride");
	                                    await LoginUserAsync(true);
	                                }
	                                catch (UncommonRequestException)
	                                {
	                                    // Any request failure during the override retry shows the
	                                    // no-connection alert, whatever its status code.
	                                    Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, "Error");
	                                    IsBusy = false;
	                                }
	                            }
	                            else
	                            {
	                                IsBusy = false;
	                            }
	                        }, "Error", "OK", "Cancel");
	                    }
	                    else
	                    {
	                        // Any status not matched above is shown as a connection problem.
	                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, "Error");
	                        IsBusy = false;
	                    }
	                }
                    catch (WebException)
	                {
	                    // A WebException outside the request wrapper is treated the same as a lost
	                    // connection.
	                    Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, "Error");
	                    IsBusy = false;
	                }
	            });
	        }
	    }
	}
}
