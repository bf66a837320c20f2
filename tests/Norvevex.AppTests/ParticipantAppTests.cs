/*
 * Runs the Participant app as a HostProcess, one test per job of the walker, and checks the text
 * screens it returns after each scripted command. Each test also posts to the local server's API,
 * either to change what the server holds or to read the walker back. The constructor sets a fresh
 * files folder and device id through environment variables, and Start launches the process after
 * that, so each test begins as a new phone. Dispose stops the process and clears the device id.
 * The helpers build on each other: Run sends commands and keeps the last screen, Until keeps
 * looking with "show" until a text appears, and LogIn adds UntilSynced to reach the synced main
 * screen. Tests that seed Friend.json write it under FilesDir before Start, so the file is already
 * there when the app launches.
 */
namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading;
    using Fentavio.WelviTo.Fma.Mvx.Business;
    using Fentavio.WelviTo.Fma.Mvx.Cms;
    using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Services;
    using Xunit;

    /// <summary>
    /// The Participant app started as the host starts it, against the stand-in server, one job of the
    /// walker a test. Each test is its own phone (files folder and device id); the walkers come from
    /// the server's data, with the extra ones that LocalServer adds (ids 101..116).
    /// </summary>
    public class ParticipantAppTests : IDisposable
    {
        /// <summary>
        /// A new id for each test instance. Post sends it base64-encoded as the bearer token, so
        /// Walker reads the server record as this phone sees it, under the same id the app gets
        /// through NORVEVEX_DEVICE_ID.
        /// </summary>
        private readonly string _deviceId = "phone-" + Guid.NewGuid().ToString("N");
        private HostProcess _device;

        public ParticipantAppTests()
        {
            // A new folder under the temp path for each test, so files the app wrote in one test
            // are not found by the next; FilesDir reads this variable back.
            Environment.SetEnvironmentVariable("NORVEVEX_FILES_DIR", Path.Combine(Path.GetTempPath(), "norvevex-tests", Guid.NewGuid().ToString()));
            Environment.SetEnvironmentVariable("NORVEVEX_DEVICE_ID", _deviceId);
        }

        public void Dispose()
        {
            _device?.Dispose();
            Environment.SetEnvironmentVariable("NORVEVEX_DEVICE_ID", null);
        }

        private static string FilesDir => Environment.GetEnvironmentVariable("NORVEVEX_FILES_DIR");

        /// <summary>Starts (or restarts) the app on this phone and returns its first screen.</summary>
        private string Start()
        {
            // A restart disposes the running process first but keeps the files folder and device
            // id, which is what lets a second Start find the saved login.
            _device?.Dispose();
            _device = new HostProcess("participant");
            return _device.FirstScreen;
        }

        private string Run(params string[] commands)
        {
            // With no commands the empty string comes back; otherwise only the screen after the
            // last command is returned.
            var screen = string.Empty;
            foreach (var command in commands)
            {
                screen = _device.Run(command);
            }

            return screen;
        }

        /// <summary>Shows the screen again until it holds the text (the host settles after each look).</summary>
        private string Until(string text, int seconds = 40)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            var screen = _device.Screen();
            // The text may hold alternatives separated by '|', and any one of them ends the wait.
            // For example, "== MainView ==|(OK / Cancel)" in LogIn stops on whichever screen comes
            // first. A literal '|' therefore cannot be waited for.
            while (!text.Split('|').Any(screen.Contains) && DateTime.UtcNow < end)
            {
                screen = _device.Run("show");
            }

            // The screen is checked once more after the deadline, so a match on the last look
            // still returns; otherwise the exception carries the last screen seen.
            return text.Split('|').Any(screen.Contains) ? screen : throw new Xunit.Sdk.XunitException("\"" + text + "\" not on the screen:\n" + screen);
        }

        /// <summary>The text of the view with the id, also while it is hidden.</summary>
        private string Text(string id)
        {
            return _device.Run("text " + id).Trim();
        }

        /// <summary>Signs the walker in from the login form (taking the registration over if asked) and waits for the synced main screen.</summary>
        private string LogIn(string registrationNumber, string dateOfBirth)
        {
            Until("== LoginView ==");
            Run("type registration_number " + registrationNumber, "type date_of_birth " + dateOfBirth, "tap login_button");
            // Until returns on whichever comes first. If the OK/Cancel prompt shows, it is
            // confirmed with OK and the wait goes on for the main screen.
            if (Until("== MainView ==|(OK / Cancel)").Contains("(OK / Cancel)"))
            {
                Run("ok");
                Until("== MainView ==");
            }

            return UntilSynced();
        }

        /// <summary>Waits for the current day on the dashboard.</summary>
        private void UntilDayOne()
        {
            Until("day_string (TextView) \"Dag 1\"");
        }

        private string UntilSynced()
        {
            var end = DateTime.UtcNow.AddSeconds(40);
            // The condition itself asks for a fresh screen on each pass, so the loop body is
            // empty. After 40 seconds it stops without throwing, unlike Until, and returns
            // whatever is shown.
            while (_device.Run("show").Contains("sync_text") && DateTime.UtcNow < end)
            {
            }

            return _device.Screen();
        }

        private static JsonNode Post(string path, string deviceId, object body)
        {
            using var client = new HttpClient();
            // The body is serialized as JSON. Tests pass other device ids such as "elsewhere" or
            // "follower" to act as another phone toward the same server.
            var request = new HttpRequestMessage(HttpMethod.Post, LocalServer.Url + "/api/norvevex/" + path)
            {
                Content = new StringContent(System.Text.Json.JsonSerializer.Serialize(body), Encoding.UTF8, "application/json"),
            };
            request.Headers.TryAddWithoutValidation("Authorization", "bearer " + Convert.ToBase64String(Encoding.UTF8.GetBytes(deviceId)));
            // Send and .Result block, which keeps this helper usable from the synchronous test
            // methods.
            var response = client.Send(request);
            var text = response.Content.ReadAsStringAsync().Result;
            // A failed status gives null instead of an exception, so a caller indexing the result
            // fails there.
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
            // The first login binds walker 100001 to this phone's device id.
            LogIn("100001", "1970-05-01");

            // A restart on the same files folder goes straight to the main screen from the saved
            // login.
            Start();
            Until("== MainView ==");

            // Another device id registers the same walker with OverrideRegistration set, which
            // makes the next start on this phone end in the invalid-registration alert.
            Post("Register", "elsewhere", new { RegistrationNumber = "100001", DateOfBirth = "1970-05-01T00:00:00Z", Nickname = "Anna", AllowBeingFollowed = true, OverrideRegistration = true });
            Start();
            var screen = Until("[alert] Error: Je registratie is niet meer geldig");
            Assert.Contains("== LoginView ==", screen);
            // One more start finds the login cleared: no alert, and the form shows the nickname
            // field again.
            Start();
            Assert.DoesNotContain("[alert]", Until("nickname (EditText) \"A. Nonymous\""));
        }

        [Fact]
        public void LogIn_AnEmptyOrNonNumericNumberIsRefusedAndA401AsksToOverrideWhichLogsIn()
        {
            // With the event API out of reach, the sign-in ends in the no-connection alert and the form can be used again.
            Environment.SetEnvironmentVariable("NORVEVEX_API_URL", "http://127.0.0.1:1/api");
            try
            {
                Start();
                Until("login_button");
                Run("type registration_number 100002", "type date_of_birth 1985-11-23", "tap login_button");
                Until("[alert] Error: Geen verbinding");
                // After OK the loading text must be gone, which shows the form was handed back.
                Assert.DoesNotContain("loading_text", Run("ok"));
            }
            finally
            {
                // Sits in finally so the apps point at the local server again even when a step
                // above fails; the starts that follow in this test depend on it.
                LocalServer.PointAppsAt(LocalServer.Url);
            }

            Start();
            Until("login_button");
            // An empty number and a non-numeric one are each refused with their own alert, which
            // OK dismisses.
            Run("tap login_button");
            Until("[alert] Error: Controleer je registratienummer");
            Run("ok", "type registration_number 10000x", "tap login_button");
            Until("[alert] Error: Het registratienummer mag alleen cijfers bevatten");
            Run("ok", "type registration_number 100002", "type date_of_birth 1985-11-23", "type mobile_phone_number 0612345672", "type nickname Bram", "tap login_button");
            // The valid sign-in ends in the OK/Cancel question, and confirming it logs the walker
            // in.
            Until("(OK / Cancel)");
            Run("ok");
            Until("== MainView ==");
            // The server record now holds the nickname and phone number typed into the form.
            Assert.Equal(("Bram", "0612345672"), ((string)Walker("100002")["Nickname"], (string)Walker("100002")["MobilePhoneNumber"]));
            // Back from the main screen leaves no activity, so the app closes instead of returning
            // to the login form.
            Assert.Contains("== (no activity) ==", Run("back"));
        }

        [Fact]
        public void Sync_TheMainScreenLoadsContentMessagesAndTheWalkerAndCountsTheStepsAlsoOnARefresh()
        {
            Start();
            LogIn("100101", "1980-01-01");
            Assert.Contains("weather_degrees (TextView)", Until("news_title (TextView) \"Startbewijzen verstuurd\""));
            // Read with Text because it also reads hidden views. The login sync reports "10 van
            // 10" here, and the refresh below reports "9 van 10".
            Assert.Equal("10 van 10", Text("sync_amount"));

            Run("tap imageView_manual_refresh");
            UntilSynced();
            Assert.Equal("9 van 10", Text("sync_amount"));
            // The status tab shows the walk number the server holds for walker 100101.
            Assert.Contains("status_walk_number (TextView) \"2001\"", Run("tap tab_status"));
        }

        [Fact]
        public void Dashboard_ShowsTheDayNewsWeatherDistanceToTheNextMessageAndTheExtendedFigures()
        {
            // Posted as a follower before the app starts, so the first sync already holds a
            // message for walker 102 at km 12 on day 1.
            Post("SendLbm", "follower", new { ParticipantId = 102, Message = "Op km 12", From = "Mam", KmFromStart = 12, NorvevexDay = 1, Date = DateTime.UtcNow });
            Start();
            LogIn("100102", "1980-01-01");
            UntilDayOne();
            Until("news_title (TextView) \"Startbewijzen verstuurd\"");
            Until("weather_degrees (TextView) \"24.5");
            // next_lbm_distance shows that message's KmFromStart, 12.
            Until("next_lbm_distance (TextView) \"12\"");
            Assert.Contains("distance_to_finish (TextView)", Run("tap relativeLayout_extendedDashboard"));
        }

        [Fact]
        public void Status_HistoryPagesBlisterStatusIsSentAndResignIsConfirmedAndShown()
        {
            Start();
            LogIn("100114", "1980-01-01");
            Run("tap tab_status", "tap history_button");
            // Walker 100114 has two history pages, and next and previous step between them.
            Assert.Contains("history_count (TextView) \"1/2\"", Until("history_count"));
            Assert.Contains("history_count (TextView) \"2/2\"", Run("tap next_button"));
            Assert.Contains("history_count (TextView) \"1/2\"", Run("tap previous_button"));

            // Opens the blister screen, marks a blister as missing and goes back; the status is
            // not checked on the screen but on the server.
            Run("back", "tap blister_king_button", "tap blister_missing", "back");
            Until("== MainView ==");
            // Polls the server record for up to 10 seconds, every 50 ms, until BlisterStatus
            // leaves 0.
            var end = DateTime.UtcNow.AddSeconds(10);
            while ((int)Walker("100114")["BlisterStatus"] == 0 && DateTime.UtcNow < end)
            {
                Thread.Sleep(50);
            }

            Assert.NotEqual(0, (int)Walker("100114")["BlisterStatus"]);
            // Resigning needs a confirmation; after OK the status text changes and the server
            // holds Status 20.
            Run("tap resign_button");
            Until("[alert] Stoppen:");
            Run("ok");
            Until("status_text (TextView) \"Je bent gestopt");
            Assert.Equal(20, (int)Walker("100114")["Status"]);
        }

        [Fact]
        public void RouteMap_TheTogglesHandRoutesPointsOfInterestAndFriendsToTheMap()
        {
            // The number of coordinates of the first route with RouteType 1. After the T30 toggle,
            // the map line must list exactly that many points.
            var points = LocalServer.Read("routes.json").AsArray().First(r => (int)r["RouteType"] == 1)["Coordinates"].AsArray().Count;
            // One "Water" label per point with PoiType 2, joined by ", " in the form the map line
            // lists markers; for example, three such points give "Water, Water, Water".
            var water = string.Join(", ", LocalServer.Read("pois.json").AsArray().Where(p => (int)p["PoiType"] == 2).Select(p => "Water"));
            Directory.CreateDirectory(Path.Combine(FilesDir, "data"));
            // Written before Start, so the app already follows walker 115 when it launches.
            File.WriteAllText(Path.Combine(FilesDir, "data", "Friend.json"), "[{\"Id\":115,\"WalkNumber\":\"2015\",\"Nickname\":\"Walker115\"}]");
            Start();
            LogIn("100112", "1980-01-01");
            Run("tap tab_route");
            // The map starts with no lines and no markers. The trailing newline ends the match
            // there, so a marker list with extra entries would not count.
            Until("[map] lines: ; markers: \n");
            Run("tap imagebuttonT30", "tap imagebuttonWater");
            Until("[map] lines: " + points + " points; markers: " + water + "\n");
            // Tapping T30 again removes the route line and leaves the water markers.
            Run("tap imagebuttonT30");
            Until("[map] lines: ; markers: " + water + "\n");

            // A friend's info window opens the friend once, also on a map shown again.
            Run("tap tab_dashboard", "tap tab_route", "tap imagebuttonFriends");
            Until("Walker115");
            // The info window is opened by the friend's nickname.
            Assert.Contains("== FriendDetailView ==", Run("infowindow Walker115"));
            Assert.Contains("== MainView ==", Run("back"));
        }

        [Fact]
        public void Messages_TheWalkersMessagesShowPerDayWithNextAndPrevious()
        {
            // A message at km 0 on day 1 from a follower, posted before the app starts.
            Post("SendLbm", "follower", new { ParticipantId = 103, Message = "Zet hem op", From = "Oma", KmFromStart = 0, NorvevexDay = 1, Date = DateTime.UtcNow });
            Start();
            LogIn("100103", "1980-01-01");
            UntilDayOne();
            Until("next_lbm_distance (TextView) \"0\"");
            Run("tap lbm_layout");
            Assert.Contains("lbm_day (TextView) \"Dag 1", Until("lbm_message (TextView) \"Zet hem op\""));
            // Next moves to day 2, whose screen lacks the message, and previous brings day 1 back.
            var screen = Run("tap next_button");
            Assert.Contains("lbm_day (TextView) \"Dag 2", screen);
            Assert.DoesNotContain("Zet hem op", screen);
            Assert.Contains("Zet hem op", Run("tap previous_button"));
        }

        [Fact]
        public void Friends_AddByWalkNumberAndPhoneRefuseUnknownUpdateLiveShowDetailAndRemove()
        {
            Start();
            LogIn("100104", "1980-01-01");
            // The invite opens a share chooser whose text holds the walker's own walk number,
            // 2004.
            Assert.Contains("[chooser] Uitnodigen via: Volg mij tijdens de wandeltocht / Volg mij tijdens de wandeltocht! Haal de Volg-app en voeg mijn loopnummer toe: 2004", Run("tap tab_friends", "tap friend_invite_button"));
            Run("back", "tap add_friend_button", "type walk_number 9999", "tap add_friend_button");
            Until("[alert] : Geen wandelaar gevonden");
            // Walk numbers 9999 and 1003 both end in the not-found alert.
            Run("ok", "type walk_number 1003", "tap add_friend_button");
            Until("[alert] : Geen wandelaar gevonden");
            Run("ok", "type walk_number 2005", "tap add_friend_button");
            Until("[alert] : De wandelaar is toegevoegd");
            // A friend can also be added by mobile number, typed here with spaces.
            Run("ok", "tap add_friend_button", "type mobile_number 06 5550 0126", "tap add_friend_button");
            Until("[alert] : De wandelaar is toegevoegd");
            Run("ok");
            Until("friend_nickname (TextView) \"Walker116\"");

            // Walker 100105 registers again from its own device with a new nickname. The friends
            // list here shows the new name without any action on this phone.
            Post("Register", "phone-105", new { RegistrationNumber = "100105", DateOfBirth = "1980-01-01T00:00:00Z", Nickname = "Vijf", AllowBeingFollowed = true, OverrideRegistration = true });
            Until("friend_nickname (TextView) \"Vijf\"");

            var screen = Run("item friend_list 0");
            Assert.Contains("== FriendDetailView ==", screen);
            // The list order is not fixed, so the name to be removed is whichever friend the first
            // row opened.
            var removed = screen.Contains("Vijf") ? "Vijf" : "Walker116";
            Run("tap remove_friend_button");
            Until("(Ja / Nee)");
            Run("ok");
            Assert.DoesNotContain(removed, Until("== MainView =="));
        }

        [Fact]
        public void Friends_MoreThanTheLimitIsRefused()
        {
            // Thirteen friends followed earlier, as the app stores them.
            Directory.CreateDirectory(Path.Combine(FilesDir, "data"));
            // Walkers 101 to 113 with walk numbers id + 1900, so 2001 to 2013. Adding 2014 as a
            // fourteenth friend must be refused.
            File.WriteAllText(Path.Combine(FilesDir, "data", "Friend.json"), new JsonArray(Enumerable.Range(101, 13)
                .Select(id => (JsonNode)new JsonObject { ["Id"] = id, ["WalkNumber"] = (id + 1900).ToString(), ["Nickname"] = "Walker" + id }).ToArray()).ToJsonString());
            Start();
            LogIn("100106", "1980-01-01");
            Run("tap tab_friends", "tap add_friend_button", "type walk_number 2014", "tap add_friend_button");
            Until("[alert] : Je volgt al het maximale aantal wandelaars");
        }

        [Fact]
        public void Settings_NicknameAvatarFollowingAndLanguageAreSavedSentAndSwitchTextsAndContent()
        {
            Start();
            LogIn("100107", "1980-01-01");
            // drawer 1 opens the settings. Nickname, following (turned off), avatar 69 and English
            // are changed before saving.
            Run("drawer 1", "type nickname Zeven", "tap allow_being_followed", "item avatar_list 69", "tap languageEn", "tap saveButton");
            Until("[alert] Note:");
            Run("ok");
            var walker = Walker("100107");
            // The server record holds the saved values, so the save was sent and not only kept on
            // the phone.
            Assert.Equal(("Zeven", false, 69), ((string)walker["Nickname"], (bool)walker["AllowBeingFollowed"], (int)walker["Avatar"]));
            Until("== MainView ==");
            // After a refresh the content itself comes back in English, as the news title shows,
            // and not only the screen texts.
            Run("tap imageView_manual_refresh");
            Assert.Contains("news_title (TextView) \"Start cards sent\"", UntilSynced());
            Until("day_string (TextView) \"Day 1\"");
            Assert.Contains("alert_title (TextView) \"Heat warning\"", Run("tap tab_alert"));
            Assert.Contains("status_avatar (MvxImageView) image aniwalk_normal_rand", Run("tap tab_status"));
        }

        [Fact]
        public void Information_AboutRouteInformationAlmanacWeatherAndNews()
        {
            Start();
            LogIn("100108", "1980-01-01");
            // drawer 0 opens the information menu, and each back returns to it.
            Assert.Contains("about_title (TextView) \"Over de tocht\"", Run("drawer 0", "tap about_button"));
            Assert.Contains("route_information_count (TextView) \"1/2\"", Run("back", "tap route_information_button"));
            Assert.Contains("route_information_count (TextView) \"2/2\"", Run("tap next_button"));
            Assert.Contains("almanac_title (TextView) \"Drinken\"", Run("back", "tap almanac_button"));
            Assert.Contains("== AlmanacDetailView ==", Run("item almanac_list 1"));
            // The three backs leave the almanac detail, the almanac and the information menu,
            // ending on the main screen.
            Run("back", "back", "back");
            Until("== MainView ==");
            Assert.Contains("weather_today_degrees (TextView)", Run("tap weather_layout"));
            Run("back");
            // The first start's help overlay, where it covers the dashboard, is closed first.
            if (Until("== MainView ==").Contains("imageView_overlay"))
            {
                Run("tap imageView_overlay");
            }

            // The news overview shows the synced news at once, without its loading view.
            var news = Run("tap relativeLayout_btn_dashRightOben");
            Assert.Contains("== NewsOverviewView ==", news);
            Assert.Contains("news_title (TextView) \"Startbewijzen verstuurd\"", news);
            Assert.DoesNotContain("news_loading", news);
        }

        [Fact]
        public void Location_AFixReachesTheHubAndTheProgressComesBackOnTheDashboard()
        {
            Start();
            LogIn("100109", "1980-01-01");
            UntilDayOne();
            // A simulated fix. The server record gains LastParticipantLocation once the fix
            // arrives, which is polled below for up to 10 seconds.
            Run("location 52.06 6.06");
            var end = DateTime.UtcNow.AddSeconds(10);
            while (Walker("100109")["LastParticipantLocation"] == null && DateTime.UtcNow < end)
            {
                Thread.Sleep(50);
            }

            var walker = Walker("100109");
            Assert.Equal((52.06, 6.06), ((double)walker["LastParticipantLocation"]["Lat"], (double)walker["LastParticipantLocation"]["Lng"]));
            // DistanceWalked divided by 1000 with one decimal and a dot; for example, 12345
            // becomes "12.3".
            var shown = "distance_walked (TextView) \"" + ((int)walker["DistanceWalked"] / 1000.0).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "\"";

            // The phone keeps sending fixes: a sync still under way when the first one lands may put back the walker it read before.
            end = DateTime.UtcNow.AddSeconds(30);
            // Sends another fix on each pass and checks the returned screen, for up to 30 seconds
            // with half a second between tries.
            while (!Run("location 52.06 6.06").Contains(shown) && DateTime.UtcNow < end)
            {
                Thread.Sleep(500);
            }

            // If the figure never appeared, this throws with the last screen.
            Until(shown);
        }

        [Fact]
        public void Push_AMessageBecomesANotification()
        {
            Start();
            LogIn("100110", "1980-01-01");
            // The notification text includes the pushed message.
            Assert.Contains("[notification] New message: Kom op!", Run("push Kom op!"));
        }
    }
}
