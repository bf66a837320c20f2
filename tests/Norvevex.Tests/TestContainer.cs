namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Core;
    using Cirrious.CrossCore.IoC;
    using Cirrious.CrossCore.Platform;
    using Cirrious.MvvmCross.Plugins.File;
    using Cirrious.MvvmCross.Plugins.Messenger;
    using Fentavio.WelviTo.Fma.Mvx.Services;

    /// <summary>A fresh container holding the platform services a device setup registers.</summary>
    public static class TestContainer
    {
        // One messenger for all tests: the business bases keep the first one they resolve.
        public static readonly MvxMessenger Messenger = new MvxMessenger();

        public static MvxFileStore Reset()
        {
            MvxSimpleIoCContainer.Initialize();
            var fileStore = new MvxFileStore(Path.Combine(Path.GetTempPath(), "norvevex-tests", Guid.NewGuid().ToString()));
            Mvx.RegisterSingleton<IMvxFileStore>(fileStore);
            Mvx.RegisterSingleton<IMvxMessenger>(Messenger);
            Mvx.RegisterSingleton<IMvxTrace>(new MvxConsoleTrace());
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxMainThreadDispatcher());
            FmaServiceBindings.RegisterBindings();
            return fileStore;
        }
    }
}
