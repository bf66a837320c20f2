namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading;
    using Android.Widget;
    using AndroidHost;
    using Fentavio.WelviTo.Fma.Mvx.Business;
    using Fentavio.WelviTo.Fma.Mvx.Cms;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Services;
    using Xunit;

    /// <summary>
    /// The Participant app started as the host starts it, against the stand-in server, one job of the
    /// walker a test. Each test is its own phone (files folder and device id); the walkers come from
    /// the server's data, with the extra ones that LocalServer adds (ids 101..116).
    /// </summary>
    public class ParticipantAppTests : IDisposable
    {
        private readonly string _deviceId = "phone-" + Guid.NewGuid().ToString("N");
        private Device _device;

        public ParticipantAppTests()
        {
            Environment.SetEnvironmentVariable("NORVEVEX_FILES_DIR", Path.Combine(Path.GetTempPath(), "norvevex-tests", Guid.NewGuid().ToString()));
            Environment.SetEnvironmentVariable("NORVEVEX_DEVICE_ID", _deviceId);
        }

        public void Dispose()
        {
            _device?.Dispose();
            Environment.SetEnvironmentVariable("NORVEVEX_DEVICE_ID", null);
            ForgetStatics();
        }

        /// <summary>
        /// On a phone each start of the app is a new process; here the statics that an earlier start
        /// (or test) left are dropped: the sync callbacks of its main screen, its CMS version info and
        /// the messenger that the business classes keep from their first use.
        /// </summary>
        private static void ForgetStatics()
        {
            SyncService.ResetCallbackState();
            NorvevexSyncService.StartedSyncingNextItemAsyncCallback = null;
            typeof(CmsServiceInfo).GetProperty("Default").SetValue(null, null);
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Fentavio")).SelectMany(a => a.GetTypes()))
            {
                for (var b = type.BaseType; b != null && !b.ContainsGenericParameters; b = b.BaseType)
                {
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(BaseBusiness<>))
                    {
                        b.GetField("_messenger", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    }
                }
            }
        }

        private static string FilesDir => Environment.GetEnvironmentVariable("NORVEVEX_FILES_DIR");

        /// <summary>Starts (or restarts) the app on this phone and returns its first screen.</summary>
        private string Start()
        {
            _device?.Dispose();
            ForgetStatics();
            _device = new Device();
            _device.Launch(typeof(Fentavio.WelviTo.Norvevex.Participant.Droid.SplashScreen).Assembly);
            return _device.Screen();
        }

        private string Run(params string[] commands)
        {
            var screen = string.Empty;
            foreach (var command in commands)
            {
                screen = _device.Run(command);
            }

            return screen;
        }

        /// <summary>Shows the screen again until it holds the text (the host settles after each look).</summary>
        private string Until(string text, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            var screen = _device.Screen();
            while (!text.Split('|').Any(screen.Contains) && DateTime.UtcNow < end)
            {
                screen = _device.Run("show");
            }

            return text.Split('|').Any(screen.Contains) ? screen : throw new Xunit.Sdk.XunitException("\"" + text + "\" not on the screen:\n" + screen);
        }

        private string Text(string id)
        {
            string text = null;
            _device.Ui.Send(s => text = ((TextView)_device.Find(id)).Text, null);
            return text;
        }

        /// <summary>Signs the walker in from the login form (taking the registration over if asked) and waits for the synced main screen.</summary>
        private string LogIn(string registrationNumber, string dateOfBirth)
        {
            Until("== LoginView ==");
            Run("type registration_number " + registrationNumber, "type date_of_birth " + dateOfBirth, "tap login_button");
            if (Until("== MainView ==|(OK / Cancel)").Contains("(OK / Cancel)"))
            {
                Run("ok");
                Until("== MainView ==");
            }

            return UntilSynced();
        }

        private string UntilSynced()
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (_device.Run("show").Contains("sync_text") && DateTime.UtcNow < end)
            {
            }

            return _device.Screen();
        }

        private static JsonNode Post(string path, string deviceId, object body)
        {
            using var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Post, LocalServer.Url + "/api/norvevex/" + path)
            {
                Content = new StringContent(System.Text.Json.JsonSerializer.Serialize(body), Encoding.UTF8, "application/json"),
            };
            request.Headers.TryAddWithoutValidation("Authorization", "bearer " + Convert.ToBase64String(Encoding.UTF8.GetBytes(deviceId)));
            var response = client.Send(request);
            var text = response.Content.ReadAsStringAsync().Result;
            return response.IsSuccessStatusCode ? JsonNode.Parse(text) : null;
        }

        /// <summary>The walker as the server holds it (Validate from the device the walker is bound to).</summary>
        private JsonNode Walker(string registrationNumber)
        {
            return Post("Validate", _deviceId, new { RegistrationNumber = registrationNumber });
        }

        [Fact]
        public void StartAndRestore_TheFirstStartShowsTheFormARestartRestoresTheLoginAndA401ClearsIt()
        {
            Start();
            Until("login_button (Button)");
            LogIn("100001", "1970-05-01");

            Start();
            Until("== MainView ==");

            Post("Register", "elsewhere", new { RegistrationNumber = "100001", DateOfBirth = "1970-05-01T00:00:00Z", Nickname = "Anna", AllowBeingFollowed = true, OverrideRegistration = true });
            Start();
            var screen = Until("[alert] Error: Je registratie is niet meer geldig");
            Assert.Contains("== LoginView ==", screen);
            Start();
            Assert.DoesNotContain("[alert]", Until("nickname (EditText) \"A. Nonymous\""));
        }

        [Fact]
        public void LogIn_AnEmptyOrNonNumericNumberIsRefusedAndA401AsksToOverrideWhichLogsIn()
        {
            Start();
            Until("login_button");
            Run("tap login_button");
            Until("[alert] Error: Controleer je registratienummer");
            Run("ok", "type registration_number 10000x", "tap login_button");
            Until("[alert] Error: Het registratienummer mag alleen cijfers bevatten");
            Run("ok", "type registration_number 100002", "type date_of_birth 1985-11-23", "type mobile_phone_number 0612345672", "type nickname Bram", "tap login_button");
            Until("(OK / Cancel)");
            Run("ok");
            Until("== MainView ==");
            Assert.Equal(("Bram", "0612345672"), ((string)Walker("100002")["Nickname"], (string)Walker("100002")["MobilePhoneNumber"]));
        }

        [Fact]
        public void Sync_TheMainScreenLoadsContentMessagesAndTheWalkerAndCountsTheStepsAlsoOnARefresh()
        {
            Start();
            var screen = LogIn("100101", "1980-01-01");
            Assert.Contains("news_title (TextView) \"Startbewijzen verstuurd\"", screen);
            Assert.Contains("weather_degrees (TextView)", screen);
            Assert.Equal("10 van 10", Text("sync_amount"));

            Run("tap imageView_manual_refresh");
            UntilSynced();
            Assert.Equal("9 van 9", Text("sync_amount"));
            Assert.Contains("status_walk_number (TextView) \"2001\"", Run("tap tab_status"));
        }
    }
}
