/*
 * Sets up the MvvmCross application at startup by registering services, mappers and view models
 * from this assembly and the shared one, plus a CMS security context and text resources. It then
 * picks the UI language and makes MainViewModel the first screen. The session state is loaded
 * synchronously before the language check, because that check reads the stored follower flag.
 */
using System.Collections.Generic;
using Cirrious.CrossCore.Plugins;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx;
using Fentavio.WelviTo.Norvevex.Follower.Core.Mappers;
using Fentavio.WelviTo.Norvevex.Follower.Core.Services;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Follower.Core.Business;
using System.Reflection;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Language;
using Cirrious.CrossCore.Core;
using Melrivan.Uncommon.Security;
using Fentavio.WelviTo.Fma.Mvx.Cms;

namespace Fentavio.WelviTo.Norvevex.Follower.Core
{
    public class App : MvxApplication
    {
        /// <summary>
        /// Handed to CmsSecurityInfo, which is registered below as the ISecurityContext singleton.
        /// </summary>
        private const string AuthToken = "YOUR_AUTH_TOKEN";
        /// <summary>
        /// Used as the requested language only when the follower app is not active.
        /// </summary>
        private string _culture;

        public App(string culture)
        {
            _culture = culture;
        }

        public override void Initialize()
        {
            // Registers every creatable type in this assembly whose name ends in "Service" under
            // its interfaces, built on first resolve.
            this.CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();


            // Norvevex.Shared - registratie ViewModels, Services, Mapppers, ...
            SharedApp sharedApp = new SharedApp();
            sharedApp.Initialize();

            // FMA - MVX
            Fma.Mvx.Services.FmaServiceBindings.RegisterBindings();

            // FMA - CMS
            CmsBindings.RegisterBindings();

            // Norvevex.Follower - registratie Mappers
            MapperBindings.RegisterBindings();

            // Norvevex.Follower - registratie Services
            ServiceBindings.RegisterBindings();

            // Norvevex.Shared - registratie Mappers
            Shared.Core.Mappers.MapperBindings.RegisterBindings();

            // Norvevex.Shared - registratie Services
            Shared.Core.Services.ServiceBindings.RegisterBindings();

            Mvx.RegisterSingleton<ISecurityContext>(() => new CmsSecurityInfo(AuthToken));

            // These assemblies are passed to FmaTextProvider so that their AppResources/Text
            // resources can be injected.
            var assemblies = new List<Assembly>();
            // Add Visible assemblies for resource injection
            assemblies.Add(GetType().GetTypeInfo().Assembly);
            assemblies.Add(typeof(SharedApp).GetTypeInfo().Assembly);

            // Initialize session-state: CurrentLanguageCode + FollowerAppActive
            FollowerSessionState.InitializeDefaultInstance().Wait();

            // Set App to configured language OR Device language
            if (!FollowerSessionState.Instance.FollowerAppActive
                && SessionState.LocalizedLanguageCode != Norvevex.Shared.Core.Business.Language.CheckLanguageSupported(_culture))
            {
                // Overwritten only when the follower app is inactive and the stored code differs
                // from the supported mapping of the culture, so an active follower keeps its
                // stored language.
                SessionState.LocalizedLanguageCode = Norvevex.Shared.Core.Business.Language.CheckLanguageSupported(_culture);
            }

            // Injection of FMA-Resources => AppResources.resx
            FmaTextProvider.InitializeAndCreateBuilder(assemblies, "AppResources/Text", "NORVEVEX", "Shared");

            // Local language based on CheckLanguageSupported
            Language.SetLocalLanguage(SessionState.LocalizedLanguageCode);

            // Runs last, after all bindings and the language are in place.
            RegisterAppStart<MainViewModel>();
        }
    }
}
