/*
 * Sets up the MvvmCross application by registering service classes with the IoC container.
 */
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Fma.Mvx
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Each creatable type whose name ends in Service is resolvable by its interfaces and
            // is built once, on first resolve.
            this.CreatableTypes()
            .EndingWith("Service")
            .AsInterfaces()
            .RegisterAsLazySingleton();
        }
    }
}
