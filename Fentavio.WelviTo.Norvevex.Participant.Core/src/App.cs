/*
 * Sets up the participant app at startup by registering services and bindings with the MvvmCross
 * IoC container, including those of the shared project. It then loads the participant session,
 * settles the session language from the device culture, loads text resources from this assembly
 * and the shared one, and starts on the login screen. The steps run in sequence within Initialize.
 */
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Norvevex.Participant.Core.Mappers;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Language;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Reflection;
using Melrivan.Uncommon.Security;

namespace Fentavio.WelviTo.Norvevex.Participant.Core
{
    using Shared = Fentavio.WelviTo.Norvevex.Shared.Core;

    public class App : MvxApplication
    {
        #region Constructor

        /// <summary>
        /// The culture passed in here is only read later, in Initialize, when choosing the session
        /// language.
        /// </summary>
        public App(string culture)
        {
            _culture = culture;
        }

        #endregion Constructor

        #region Fields

        /// <summary>
        /// Auth token to connect to cms.
        /// </summary>
        private const string AuthToken = "<CMS_AUTH_TOKEN>";

        /// <summary>
        /// The current local language code
        /// </summary>
        private string _culture;

        #endregion Fields

        #region Public Methods

        public override void Initialize()
        {
            // Register services
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // Call initialize for the shared project namespace
            new Shared.SharedApp().Initialize();

            // Register Bindings
            FmaServiceBindings.RegisterBindings();
            CmsBindings.RegisterBindings();
            MapperBindings.RegisterBindings();
            ServiceBindings.RegisterBindings();
            Shared.Mappers.MapperBindings.RegisterBindings();
            Shared.Services.ServiceBindings.RegisterBindings();

            // Register security context used to connect to the cms
            Mvx.RegisterSingleton<ISecurityContext>(() => new CmsSecurityInfo(AuthToken));

            // Both this app's assembly and the shared project's assembly are collected so the text
            // provider can load resources from each.
            List<Assembly> assemblies = new List<Assembly>();
            assemblies.Add(GetType().GetTypeInfo().Assembly);
            assemblies.Add(typeof(Shared.SharedApp).GetTypeInfo().Assembly);

            // Wait blocks until the session state is loaded, because the language check below
            // reads ParticipantSessionState.Instance.
            ParticipantSessionState.InitializeDefaultInstance().Wait();

            // Check if a new language is set. If so we set the session to the new language
            if (ParticipantSessionState.Instance.RegisteredParticipantId == 0 && SessionState.LocalizedLanguageCode != Language.CheckLanguageSupported(_culture))
            {
                // The culture is applied only when no participant is registered (id 0), so a
                // registered participant keeps their stored language. Either way, it is first
                // passed through CheckLanguageSupported.
                SessionState.LocalizedLanguageCode = Language.CheckLanguageSupported(_culture);
            }

            FmaTextProvider.InitializeAndCreateBuilder(assemblies, "AppResources/Text", "NORVEVEX", "Shared");

            // Applies the session language, which may have just been replaced above.
            Language.SetLocalLanguage(SessionState.LocalizedLanguageCode);
            // LoginViewModel is the first view model shown when the app starts.
            RegisterAppStart<LoginViewModel>();
        }

        #endregion Public Methods
    }
}
