namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using AndroidHost;
    using Xunit;

    /// <summary>The Participant app started as the host starts it, against the stand-in server.</summary>
    public class ParticipantAppTests : IDisposable
    {
        private readonly Device _device = new Device();

        public ParticipantAppTests()
        {
            Environment.SetEnvironmentVariable("NORVEVEX_FILES_DIR", Path.Combine(Path.GetTempPath(), "norvevex-tests", Guid.NewGuid().ToString()));
            _device.Launch(typeof(Fentavio.WelviTo.Norvevex.Participant.Droid.SplashScreen).Assembly);
        }

        public void Dispose()
        {
            _device.Dispose();
        }

        [Fact]
        public void TheFirstStartShowsTheLoginFormWhichTakesWhatIsTyped()
        {
            var screen = _device.Screen();
            Assert.Contains("== LoginView ==", screen);
            Assert.Contains("login_button (Button)", screen);

            Assert.Contains("registration_number (EditText) \"12345\"", _device.Run("type registration_number 12345"));
        }
    }
}
