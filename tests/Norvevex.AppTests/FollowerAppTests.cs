/*
 * Drives the Follower app end to end and checks what its screens print. Each test starts the app
 * with Start, a fresh HostProcess, sends it text commands (tap, type, menu, item, drawer, ok,
 * back) and asserts on the text screens it returns. Expected texts come from the local server's
 * data files (LocalServer.Read) and from the app's own embedded Dutch texts, so the data can
 * change without editing the tests. The app's files folder is new for each test, but the server
 * keeps its state across tests, so a test registers walkers on their own phones before sending as
 * them.
 */
namespace Norvevex.Tests
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.AspNet.SignalR.Client;
    using Xunit;

    /// <summary>The Follower app's jobs, from its start as the host starts it, against the stand-in server (in Dutch).</summary>
    public class FollowerAppTests : IDisposable
    {

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID folder and
        /// its app starts with no stored data; J4 writes a file here before Start.
        /// </summary>
        private readonly string _files = Path.Combine(Path.GetTempPath(), "norvevex-tests", Guid.NewGuid().ToString());
        /// <summary>
        /// This is null until Start runs, and Run, WaitFor and AddFriend use it, so a test must
        /// call Start first.
        /// </summary>
        private HostProcess _device;

        public FollowerAppTests()
        {
            // ProcessStartInfo copies this process's environment when HostProcess builds it, so
            // the variable reaches every app process started after this point.
            Environment.SetEnvironmentVariable("NORVEVEX_FILES_DIR", _files);
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("nl-NL");
        }

        public void Dispose()
        {
            _device?.Dispose();
        }

        /// <summary>
        /// Reads the walker from participants.json on disk, not from the server's memory, so values
        /// the server changed are not seen; First throws when no walker has the id.
        /// </summary>
        private static JsonNode Walker(int id) => LocalServer.Read("participants.json").AsArray().First(w => (int)w["Id"] == id);

        /// <summary>
        /// Reads cms/&lt;language&gt;.json, and the default nl-NL matches the Dutch UI culture set
        /// in the constructor.
        /// </summary>
        private static JsonNode Content(string language = "nl-NL") => LocalServer.Read("cms/" + language + ".json");

        /// <summary>A text of the follower app in Dutch.</summary>
        private static string Text(string viewModel, string key)
        {
            // Looks up the key in the app assembly's embedded nl-NL text for that view model, so
            // assertions follow the texts the app itself shows.
            using (var stream = typeof(Fentavio.WelviTo.Norvevex.Follower.Core.App).Assembly.GetManifestResourceStream("AppResources/Text/nl-NL/" + viewModel + ".json"))
            {
                return (string)JsonNode.Parse(stream)[key];
            }
        }

        /// <summary>Starts the app (again: a new process on the same files, as Android starts an app anew).</summary>
        private string Start()
        {
            // Disposing the previous process sends quit and waits up to 5 s before killing it, so
            // the new process is not started while the old one is still running on the same files
            // folder.
            _device?.Dispose();
            _device = new HostProcess("follower");
            return _device.FirstScreen;
        }

        private string Run(params string[] commands)
        {
            // Only the screen after the last command is returned, and with no commands the result
            // is an empty string.
            var screen = string.Empty;
            foreach (var command in commands)
            {
                screen = _device.Run(command);
            }

            return screen;
        }

        /// <summary>The screen once it holds the text (a sync or a push must arrive first); fails after the wait.</summary>
        private string WaitFor(string text, bool present = true, int seconds = 40)
        {
            // Polls every 200 ms through Screen ("show") until the presence of the text matches
            // present or the deadline passes; with present false it waits for the text to go, e.g.
            // sync_text once syncing ends, and the assert reports the last screen seen.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            var screen = _device.Screen();
            while (screen.Contains(text) != present && DateTime.UtcNow < end)
            {
                Thread.Sleep(200);
                screen = _device.Screen();
            }

            Assert.True(screen.Contains(text) == present, (present ? "Missing " : "Still there ") + text + " in\n" + screen);
            return screen;
        }

        /// <summary>The lines and the marker titles that the screen's map holds, each sorted.</summary>
        private static string Map(string screen)
        {
            // Single throws unless exactly one "[map] lines:" line exists. Sorting removes any
            // dependence on drawing order: "  [map] lines: b, a; markers: Water, Anna" gives "a,
            // b; Anna, Water", and "lines: ; markers: Anna" gives "; Anna".
            var map = screen.Split('\n').Single(l => l.StartsWith("  [map] lines: ")).Substring("  [map] lines: ".Length).Split("; markers: ");
            string Items(string list) => string.Join(", ", list.Split(", ", StringSplitOptions.RemoveEmptyEntries).OrderBy(i => i));
            return Items(map[0]) + "; " + Items(map[1]);
        }

        private string AddFriend(string field, string number)
        {
            // Returns the screen once an alert shows, because the alert holds the result of the
            // add.
            Run("type " + field + " " + number, "tap add_friend_button");
            return WaitFor("[alert]");
        }

        /// <summary>
        /// The device of the walker's own phone: the walker signs in on it first, taking the
        /// registration over (another test may have bound it elsewhere), as the Participant app does.
        /// </summary>
        private static string OwnPhone(int id)
        {
            // The device id comes from the walker id, so repeated calls for one walker reuse the
            // same device.
            var device = "walker-" + id + "-phone";
            using var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Post, LocalServer.Url + "/api/norvevex/Register")
            {
                Content = new StringContent(new JsonObject { ["RegistrationNumber"] = (string)Walker(id)["RegistrationNumber"], ["DateOfBirth"] = (string)Walker(id)["DateOfBirth"], ["AllowBeingFollowed"] = true, ["OverrideRegistration"] = true }.ToJsonString(), Encoding.UTF8, "application/json")
            };
            // For Register the bearer token is base64 of the device id alone, while the hub and
            // the lbms request below use "id:device".
            request.Headers.TryAddWithoutValidation("Authorization", "bearer " + Convert.ToBase64String(Encoding.UTF8.GetBytes(device)));
            // Any non-success status throws here and fails the test before it sends a location or
            // reads messages.
            client.Send(request).EnsureSuccessStatusCode();
            return device;
        }

        /// <summary>The walker's own phone sends a location through the hub (as the Participant app does).</summary>
        private static async Task WalkerSendsLocation(int id, double lat, double lng)
        {
            var hub = new HubConnection(LocalServer.Url + "/");
            // OwnPhone runs while this header is built, so the walker is registered on that device
            // before the hub connects.
            hub.Headers.Add("Authorization", "bearer " + Convert.ToBase64String(Encoding.UTF8.GetBytes(id + ":" + OwnPhone(id))));
            var proxy = hub.CreateHubProxy("SerenityHub");
            await hub.Start();
            await proxy.Invoke("SendLocation", new { Lat = lat, Lng = lng, ParticipantId = id, TimeStamp = DateTimeOffset.UtcNow });
            // Stop runs only after the SendLocation call has completed.
            hub.Stop();
        }

        [Fact]
        public void J0_TheFirstStartFillsTheDashboardFromTheServer()
        {
            Assert.Contains("== MainView ==", Start());
            WaitFor("news_title (TextView) \"" + Content()["News"][0]["Title"] + "\"");
            WaitFor("weather_text (TextView) \"" + Content()["Weather"][0]["Text"] + "\"");
            // Once syncing is over, the dashboard must still show add_friend_button, so at first
            // start no friend is on it.
            Assert.Contains("add_friend_button (Button)", WaitFor("sync_text", false));
        }

        [Fact]
        public void J0_TheDayBeforeTheWalkTheDashboardCountsDownToItsStart()
        {
            // Serves the data folder with the "-day0" suffix and points the apps at it; the
            // finally points them back, so later tests use the main server again.
            LocalServer.PointAppsAt(LocalServer.Serve(LocalServer.Data + "-day0", 0));
            try
            {
                Start();
                // Waits for a countdown starting "17u" and parses its quoted text as hours "u",
                // minutes "m" and seconds "s": "17u 5m 3s" gives 17:05:03.
                TimeSpan Left() => TimeSpan.ParseExact(WaitFor("until_start_time (TextView) \"17u").Split('\n').Single(l => l.Contains("until_start_time")).Split('"')[1], "h'u 'm'm 's's'", null);
                var left = Left();
                Thread.Sleep(1500);
                // After 1.5 s the countdown must have fallen by at least one second and still be
                // at least 17 h, so it runs live and is not a fixed text.
                Assert.InRange(Left(), TimeSpan.FromHours(17), left - TimeSpan.FromSeconds(1));
                Assert.Contains("until_start_days (TextView) \"0 dagen\"", _device.Screen());
            }
            finally
            {
                LocalServer.PointAppsAt(LocalServer.Url);
            }
        }

        [Fact]
        public void J1_RefreshRunsAndClearsTheSyncingFlagAlsoOnAStartAfterAnEarlierOne()
        {
            Start();
            WaitFor("news_title (TextView) \"" + Content()["News"][0]["Title"] + "\"");
            Run("menu Refresh");
            WaitFor("sync_text", false);

            // This is a new process on the files left by the first start, so the syncing flag must
            // also clear when stored data already exists.
            Start();
            Run("menu Refresh");
            WaitFor("sync_text", false);
        }

        [Fact]
        public async Task J2_TheDashboardFollowsTheWalkerAndChangesWithAPush()
        {
            Start();
            // This tap only opens the add screen, and AddFriend then adds walker 2 from there.
            Run("tap add_friend_button");
            AddFriend("walk_number", (string)Walker(2)["WalkNumber"]);
            Run("ok");
            var screen = WaitFor("friend_nickname (TextView) \"" + Walker(2)["Nickname"] + "\"");
            // Keeps the distance line as it was before the push, so the test can wait for it to
            // change.
            var distance = screen.Split('\n').Single(l => l.Contains("distance_walked"));
            Assert.Contains("participant_status (TextView) \"", screen);
            Assert.Contains("last_update (TextView) \"", screen);

            // The third coordinate of walker 2's route; sending it moves the walker, and the
            // server pushes the update to followers.
            var route = LocalServer.Read("routes.json").AsArray().First(r => (int)r["RouteType"] == (int)Walker(2)["RouteType"])["Coordinates"][2];
            await WalkerSendsLocation(2, (double)route["Lat"], (double)route["Lng"]);

            WaitFor(distance, false);
        }

        [Fact]
        public void J3_J5_FriendsAreAddedShownPutOnTheDashboardAndRemoved()
        {
            Start();
            // Tapping add twice with an empty field must give the general error.
            Run("tap tab_friends", "tap add_friend_button", "tap add_friend_button");
            WaitFor("[alert] : " + Text("AddFriendViewModel", "GeneralError"));
            Run("ok");
            Assert.Contains("[alert] : " + Text("AddFriendViewModel", "FriendNotFound"), AddFriend("walk_number", "9999"));
            Run("ok");
            // Walker 3 exists in the data but must still give FriendNotFound.
            Assert.Contains("[alert] : " + Text("AddFriendViewModel", "FriendNotFound"), AddFriend("walk_number", (string)Walker(3)["WalkNumber"]));
            Run("ok");
            Assert.Contains(Text("AddFriendViewModel", "FriendAddedDashboard"), AddFriend("walk_number", (string)Walker(1)["WalkNumber"]));
            Run("ok", "tap tab_friends", "tap add_friend_button");
            // A space is put after the first two digits of the phone number, and the friend must
            // still be found.
            Assert.Contains(Text("AddFriendViewModel", "FriendAdded"), AddFriend("mobile_number", ((string)Walker(2)["MobilePhoneNumber"]).Insert(2, " ")));
            Run("ok");
            var list = WaitFor("friend_nickname (TextView) \"" + Walker(2)["Nickname"] + "\"");
            Assert.Equal(2, list.Split('\n').Count(l => l.Contains("friend_nickname")));

            // Item 1 is the second entry in the list, and the walk number check shows that it is
            // walker 2.
            var detail = Run("item friend_list 1");
            Assert.Contains("== FriendDetailView ==", detail);
            Assert.Contains("friend_walk_number (TextView) \"" + Walker(2)["WalkNumber"] + "\"", detail);
            Run("tap add_to_dashboard_button");
            Run("ok");
            WaitFor("friend_nickname (TextView) \"" + Walker(2)["Nickname"] + "\"");

            // Removes item 0, which is walker 1 as the next check shows, and then the remaining
            // friend; after that the dashboard shows the add button and no friend_layout.
            Run("tap tab_friends", "item friend_list 0", "tap remove_friend_button", "ok");
            WaitFor("== MainView ==");
            Run("tap tab_friends");
            WaitFor("\"" + Walker(1)["Nickname"] + "\"", false);
            Run("item friend_list 0", "tap remove_friend_button", "ok");
            WaitFor("== MainView ==");
            Run("tap tab_dashboard");
            Assert.Contains("add_friend_button", WaitFor("friend_layout", false));
        }

        [Fact]
        public void J4_AFollowerWithTheMostFriendsCannotAddMore()
        {
            Directory.CreateDirectory(Path.Combine(_files, "data"));
            // Thirteen stored friends, ids 101 to 113, are put in the app's Friend.json before it
            // starts, and with them the app must refuse any further friend.
            File.WriteAllText(Path.Combine(_files, "data", "Friend.json"), "[" + string.Join(",", Enumerable.Range(101, 13).Select(i => "{\"Id\":" + i + ",\"Nickname\":\"F" + i + "\",\"AllowBeingFollowed\":true}")) + "]");
            Start();
            Run("tap tab_friends", "tap add_friend_button");
            Assert.Contains("[alert] : " + Text("AddFriendViewModel", "ToManyFriends"), AddFriend("walk_number", (string)Walker(1)["WalkNumber"]));
        }

        [Fact]
        public async Task J6_AMessageIsCheckedSentAndHeldForTheWalker()
        {
            Start();
            Run("tap add_friend_button");
            AddFriend("walk_number", (string)Walker(2)["WalkNumber"]);
            Run("ok");
            WaitFor("friend_nickname (TextView) \"" + Walker(2)["Nickname"] + "\"");
            Run("tap send_lbm_button");
            Run("menu Save");
            WaitFor("[alert] Error: " + Text("SendLbmViewModel", "InformationIncorrect"));
            // 251 characters must be refused as too long.
            Run("ok", "type from Piet", "type message " + new string('x', 251), "menu Save");
            WaitFor(Text("SendLbmViewModel", "LbmToLong"));
            // The GUID makes the message unique, so it can be told apart from messages that other
            // runs left on the server.
            var message = "Zet hem op " + Guid.NewGuid();
            Run("ok", "type message " + message, "menu Save");
            WaitFor(Text("SendLbmViewModel", "LbmSent"));

            using (var client = new HttpClient())
            {
                // Reads walker 2's held messages as walker 2's own phone and looks for this
                // message from Piet.
                client.DefaultRequestHeaders.Add("Authorization", "bearer " + Convert.ToBase64String(Encoding.UTF8.GetBytes("2:" + OwnPhone(2))));
                var held = JsonNode.Parse(await client.GetStringAsync(LocalServer.Url + "/api/norvevex/lbms/2")).AsArray();
                Assert.Contains(held, l => (string)l["Message"] == message && (string)l["From"] == "Piet");
            }

            // With the event API out of reach, the send ends in the no-connection alert and the busy state clears.
            Environment.SetEnvironmentVariable("NORVEVEX_API_URL", "http://127.0.0.1:1/api");
            try
            {
                Start();
                WaitFor("friend_nickname (TextView) \"" + Walker(2)["Nickname"] + "\"");
                Run("tap send_lbm_button", "type from Piet", "type message Hallo", "menu Save");
                WaitFor("[alert] : " + Text("SendLbmViewModel", "NoConnectionMessage"));
                // After the alert is confirmed no alert must remain, which shows the busy state
                // cleared.
                Assert.DoesNotContain("[alert]", Run("ok"));
            }
            finally
            {
                LocalServer.PointAppsAt(LocalServer.Url);
            }
        }

        [Fact]
        public void J7_TheRouteMapGetsRoutesPoisAndFriendsAndOpensAFriend()
        {
            Start();
            Run("tap add_friend_button");
            AddFriend("walk_number", (string)Walker(1)["WalkNumber"]);
            Run("ok");
            WaitFor("friend_nickname (TextView) \"" + Walker(1)["Nickname"] + "\"");
            WaitFor("sync_text", false);
            // One "N points" entry per route, N being its coordinate count, and one "Water" per
            // point of interest of type 2.
            var routes = LocalServer.Read("routes.json").AsArray().Select(r => r["Coordinates"].AsArray().Count + " points");
            var waters = LocalServer.Read("pois.json").AsArray().Where(p => (int)p["PoiType"] == 2).Select(p => "Water");
            // These toggles show both routes and the water points, and the friends toggle follows,
            // so the map must hold every route, every water point and walker 1.
            Run("tap tab_route", "tap toggle30KmRouteButton", "tap toggle40KmRouteButton", "tap toggleWaterButton");
            Assert.Equal(string.Join(", ", routes.OrderBy(r => r)) + "; " + string.Join(", ", waters.Append((string)Walker(1)["Nickname"]).OrderBy(m => m)), Map(Run("tap toggleFriendsButton")));
            // Toggling the same three again hides them, which leaves only walker 1's marker.
            Run("tap toggle30KmRouteButton", "tap toggle40KmRouteButton", "tap toggleWaterButton");
            Assert.Equal("; " + Walker(1)["Nickname"], Map(_device.Screen()));

            // Opening the marker's info window must lead to that friend's detail view.
            var detail = Run("infowindow " + Walker(1)["Nickname"]);
            Assert.Contains("== FriendDetailView ==", detail);
            Assert.Contains("friend_walk_number (TextView) \"" + Walker(1)["WalkNumber"] + "\"", detail);
        }

        [Fact]
        public void J8_TheLanguageIsSavedAndTextsAndContentSwitch()
        {
            Start();
            WaitFor("news_title (TextView) \"" + Content()["News"][0]["Title"] + "\"");
            // Chooses English in the drawer and saves it; the refresh then loads the en-US
            // content.
            Run("drawer 1", "tap languageEn", "tap saveButton", "ok");
            Run("menu Refresh");
            WaitFor("news_title (TextView) \"" + Content("en-US")["News"][0]["Title"] + "\"");
            WaitFor("day_string (TextView) \"Day 1\"");
            Run("tap tab_alert");
            WaitFor("alert_title (TextView) \"" + Content("en-US")["Alert"]["Title"] + "\"");

            // A new process must still show English as checked, so the choice is stored in the
            // files folder.
            Start();
            Assert.Contains("languageEn (RadioButton) \"English\", checked", Run("drawer 1"));
        }

        [Fact]
        public void J9_InformationScreensShowTheCmsContent()
        {
            Start();
            var nl = Content();
            WaitFor("news_title (TextView) \"" + nl["News"][0]["Title"] + "\"");
            Assert.Contains("about_title (TextView) \"" + nl["About"]["Title"] + "\"", Run("drawer 0", "tap about_button"));
            // Opens route information and goes to its next page, which must show entry 1.
            Assert.Contains("route_information_title (TextView) \"" + nl["Route"][1]["Title"] + "\"", Run("back", "tap route_information_button", "tap next_button"));
            Assert.Contains("almanac_title (TextView) \"" + nl["Almanac"][1]["Title"] + "\"", Run("back", "tap almanac_button", "item almanac_list 1"));
            Run("back", "back", "back");
            // The three backs return to the dashboard before the news and weather detail screens
            // are opened.
            Assert.Contains("news_text (TextView) \"" + nl["News"][0]["Text"] + "\"", Run("tap news_layout"));
            Assert.Contains("weather_today_text (TextView) \"" + nl["Weather"][0]["Text"] + "\"", Run("back", "tap weather_layout"));
            Run("back");
        }
    }
}
