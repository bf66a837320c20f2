namespace Norvevex.Tests
{
    using System;
    using Android.App;
    using AndroidHost;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Droid.Platform;
    using Cirrious.CrossCore.IoC;
    using Cirrious.CrossCore.Plugins;
    using Cirrious.MvvmCross.Droid.Views;
    using MvvmCross.Plugins.AlertDialog;
    using Xunit;

    /// <summary>The resources of the test activity below, as an app's Resource class.</summary>
    public static class Resource
    {
        public static class Layout
        {
        }

        public static class Id
        {
        }
    }

    [Activity(MainLauncher = true)]
    public class AlertTestActivity : MvxActivity
    {
    }

    public class AndroidHostTests
    {
        [Fact]
        public void AnAlertOfThePluginIsShownByTheHostAndItsButtonAnswers()
        {
            MvxSimpleIoCContainer.Initialize();
            Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager());
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            PluginLoader.Instance.EnsureLoaded();
            using (var device = new Device())
            {
                device.Launch(typeof(AlertTestActivity).Assembly);
                var answered = false;

                Mvx.Resolve<IAlertDialog>().ShowAlert("Walk starts at eight", () => answered = true, "Start");
                Assert.Contains("[alert] Start: Walk starts at eight (OK)", device.Run("show"));

                Assert.DoesNotContain("[alert]", device.Run("ok"));
                Assert.True(answered);
            }
        }
    }
}
