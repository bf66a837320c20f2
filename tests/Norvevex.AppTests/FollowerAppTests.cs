namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using AndroidHost;
    using Xunit;

    /// <summary>The Follower app started as the host starts it, against the stand-in server.</summary>
    public class FollowerAppTests : IDisposable
    {
        private readonly Device _device = new Device();

        public FollowerAppTests()
        {
            Environment.SetEnvironmentVariable("NORVEVEX_FILES_DIR", Path.Combine(Path.GetTempPath(), "norvevex-tests", Guid.NewGuid().ToString()));
            _device.Launch(typeof(Fentavio.WelviTo.Norvevex.Follower.Droid.SplashScreen).Assembly);
        }

        public void Dispose()
        {
            _device.Dispose();
        }

        [Fact]
        public void TheAppOpensOnTheDashboardWithTheDrawer()
        {
            var screen = _device.Screen();
            Assert.Contains("== MainView ==", screen);
            Assert.Contains("add_friend_button (Button)", screen);
            Assert.Contains("left_drawer (ListView)", screen);

            Assert.Contains("languageGroup (RadioGroup)", _device.Run("drawer 1"));
        }
    }
}
