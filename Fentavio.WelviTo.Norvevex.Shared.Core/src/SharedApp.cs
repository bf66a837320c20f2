/*
 * Wires up dependency registration for the shared core when Initialize is called.
 */
using System.Reflection;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Cirrious.CrossCore.IoC;

namespace Fentavio.WelviTo.Norvevex.Shared.Core
{
    public class SharedApp
    {
        public SharedApp()
        {
        }

        public void Initialize()
        {
            // Each creatable type in this assembly ending in "Service" is registered under its
            // interfaces as a lazy singleton.
            GetType().GetTypeInfo().Assembly.CreatableTypes()
                .EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();
        }
    }
}
