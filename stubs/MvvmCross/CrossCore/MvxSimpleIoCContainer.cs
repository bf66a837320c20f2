// Stand-in for MvvmCross 3's container start (Cirrious.CrossCore.IoC): Initialize gives Mvx an
// empty container, as a platform setup does before it registers anything.
namespace Cirrious.CrossCore.IoC
{
    public static class MvxSimpleIoCContainer
    {
        public static void Initialize()
        {
            lock (Mvx.Factories)
            {
                Mvx.Factories.Clear();
            }
        }
    }
}
