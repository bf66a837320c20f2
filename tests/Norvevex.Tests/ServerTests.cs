namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Microsoft.AspNet.SignalR.Client;
    using Microsoft.AspNet.SignalR.Client.Transports;
    using Microsoft.AspNetCore.Builder;
    using Newtonsoft.Json.Linq;
    using Norvevex.Server;
    using Xunit;

    /// <summary>The stand-in server (stubs/Server) with its shipped data, started anew on a free loopback port per test.</summary>
    public sealed class ServerTests : IAsyncLifetime
    {
        private const string Cms = "bearer YOUR_AUTH_TOKEN", AnnaBorn = "1970-05-01T00:00:00+02:00";
        private readonly HttpClient http = new HttpClient();
        private WebApplication server;
        private string url;

        public async Task InitializeAsync()
        {
            server = Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            url = server.Urls.Single();
        }

        public async Task DisposeAsync()
        {
            await server.DisposeAsync();
            http.Dispose();
        }

        private static string Bearer(string value) => "bearer " + Convert.ToBase64String(Encoding.UTF8.GetBytes(value));

        private async Task<(HttpStatusCode Status, JsonNode Body)> Call(string path, object body = null, string auth = null, params string[] headers)
        {
            headers = auth == null ? headers : headers.Append("Authorization").Append(auth).ToArray();
            var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, path.StartsWith("http") ? path : url + path);
            request.Content = body == null ? null : new StringContent(body as string ?? JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            for (var i = 0; i < headers.Length; i += 2)
            {
                request.Headers.TryAddWithoutValidation(headers[i], headers[i + 1]);
            }

            using var response = await http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            return (response.StatusCode, text.StartsWith("<") ? JsonValue.Create(text) : JsonNode.Parse(text));
        }

        private Task<(HttpStatusCode Status, JsonNode Body)> Register(string number, string born, string device, bool overriding = false) =>
            Call("/api/norvevex/Register", new { RegistrationNumber = number, DateOfBirth = born, MobilePhoneNumber = "0612345671", Nickname = "Anna", AllowBeingFollowed = true, OverrideRegistration = overriding }, Bearer(device));

        private Task<(HttpStatusCode Status, JsonNode Body)> Validate(string number, string device) =>
            Call("/api/norvevex/Validate", new { RegistrationNumber = number }, Bearer(device));

        private async Task<(HubConnection Connection, IHubProxy Hub)> Connect(string transport, string auth = null)
        {
            var connection = new HubConnection(url);
            if (auth != null)
            {
                connection.Headers.Add("Authorization", auth);
            }

            var hub = connection.CreateHubProxy("SerenityHub");
            await connection.Start(transport == "longPolling" ? new LongPollingTransport() : new ServerSentEventsTransport());
            return (connection, hub);
        }

        private static async Task<string> HubError(Func<Task> call) => (await Assert.ThrowsAsync<HubException>(call)).Message;

        [Fact]
        public async Task VersionCheckNamesThisServersEndpoints()
        {
            var (_, version) = await Call("/cms/version/CheckVersion/Norvevex/1.0/Any", auth: Cms);

            Assert.Equal(url + "/cms/api", (string)version["Endpoints"]["ApiEndpoint"]);
            Assert.Equal(url + "/cms/files", (string)version["Endpoints"]["FileEndpoint"]);
            Assert.False((bool)version["UpdateRequired"]);
        }

        [Fact]
        public async Task ContentListIsInTheAskedLanguageNewerThanTheSyncDateAndNeedsTheToken()
        {
            var (_, news) = await Call("/cms/api/News", null, Cms, "Accept-Language", "en-US", "LastCmsSyncDate", "07/05/2015 00:00:00");

            Assert.Equal(new[] { "Start cards sent 11", "Road closure 1" }, news.AsArray().Select(n => n["Title"] + " " + n["Status"]));
            Assert.Equal(HttpStatusCode.Unauthorized, (await Call("/cms/api/News", auth: "bearer wrong")).Status);
        }

        [Fact]
        public async Task FileAndThumbnailAreServedUnderTheLocatorsThatRouteInformationNames()
        {
            var (_, routes) = await Call("/cms/api/Route", auth: Cms);
            var image = routes[0]["Image"];

            Assert.Equal(1, (int)routes[0]["ImageId"]);
            foreach (var (locator, file) in new[] { ("Locator", "route-t30.svg"), ("ThumbnailLocator", "route-t30-thumb.svg") })
            {
                Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "files", file)), (string)(await Call((string)image[locator], auth: Cms)).Body);
            }
        }

        [Fact]
        public async Task RegisterBindsTheDeviceThatValidateThenAcceptsUntilAnotherOverrides()
        {
            Assert.Equal("Anna", (string)(await Register("100001", AnnaBorn, "phone-a")).Body["Nickname"]);
            Assert.Equal(1, (int)(await Validate("100001", "phone-a")).Body["Id"]);

            Assert.Equal(HttpStatusCode.Unauthorized, (await Register("100001", AnnaBorn, "phone-b")).Status);
            Assert.Equal(HttpStatusCode.OK, (await Register("100001", AnnaBorn, "phone-b", true)).Status);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Validate("100001", "phone-a")).Status);
        }

        [Fact]
        public async Task RegisterAndValidateRefuseWrongData()
        {
            Assert.Equal(HttpStatusCode.BadRequest, (await Register("10000x", AnnaBorn, "phone-a")).Status);
            Assert.Equal(HttpStatusCode.NotFound, (await Register("999999", AnnaBorn, "phone-a")).Status);
            var (status, error) = await Register("100001", "1970-05-02T00:00:00", "phone-a");
            Assert.Equal((HttpStatusCode.NotFound, 404), (status, (int)error["HttpStatusCode"]));

            Assert.Equal(HttpStatusCode.Unauthorized, (await Validate("999999", "phone-a")).Status);
            Assert.Equal(HttpStatusCode.BadRequest, (await Call("/api/norvevex/Validate", "not json", Bearer("phone-a"))).Status);
        }

        [Fact]
        public async Task CurrentNorvevexDayServesRoutesMeasuredAlongTheirCoordinatesPoisAndDays()
        {
            var (_, day) = await Call("/api/norvevex/CurrentNorvevexDay");
            var route = day["AppRoutes"][0];
            var along = route["Coordinates"].AsArray().Select(c => (double)c["DistanceFromStart"]).ToList();

            Assert.Equal(0, along[0]);
            Assert.True(along.Zip(along.Skip(1)).All(p => p.Second > p.First));
            Assert.Equal(along.Last(), (double)route["RouteLength"]);
            Assert.Equal((5, 5), (day["AppPois"].AsArray().Count, day["NorvevexDays"].AsArray().Count));
            Assert.InRange((DateTime)day["ServerTime"], DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        }

        [Fact]
        public async Task SentLbmIsListedForThatWalker()
        {
            await Register("100001", AnnaBorn, "phone-a");
            var (_, sent) = await Call("/api/norvevex/SendLbm", new { ParticipantId = 1, Message = "Go Anna!", From = "Mum", Date = DateTime.UtcNow, KmFromStart = 12, NorvevexDay = 1 });

            Assert.True((bool)sent);
            var (_, lbms) = await Call("/api/norvevex/lbms/1", auth: Bearer("1:phone-a"));
            Assert.Equal(new[] { "Veel succes morgen! 1", "Go Anna! 2" }, lbms.AsArray().Select(l => l["Message"] + " " + l["Id"]));
        }

        [Fact]
        public async Task LbmsRefuseAnUnknownWalkerOrAnotherDeviceAndSendLbmRefusesAnUnknownWalkerOrAnOverlongMessage()
        {
            await Register("100001", AnnaBorn, "phone-a");

            Assert.Equal(HttpStatusCode.NotFound, (await Call("/api/norvevex/lbms/99", auth: Bearer("99:phone-a"))).Status);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Call("/api/norvevex/lbms/1", auth: Bearer("1:phone-b"))).Status);
            Assert.False((bool)(await Call("/api/norvevex/SendLbm", new { ParticipantId = 99, Message = "Hi" })).Body);
            Assert.False((bool)(await Call("/api/norvevex/SendLbm", new { ParticipantId = 1, Message = new string('a', 251) })).Body);
        }

        [Theory]
        [InlineData("longPolling")]
        [InlineData("serverSentEvents")]
        public async Task HubAnswersACallAndPushesAWalkersChangeToItsFollower(string transport)
        {
            await Register("100001", AnnaBorn, "phone-a");
            var (walker, anna) = await Connect(transport, Bearer("1:phone-a"));
            var (follower, hub) = await Connect(transport);
            using (walker)
            using (follower)
            {
                var pushed = new TaskCompletionSource<JObject>();
                hub.On<JObject>("ParticipantUpdated", p => pushed.TrySetResult(p));

                var friend = await hub.Invoke<JObject>("GetFriendByWalkNumber", "1001");
                Assert.Equal(("Anna", 1), ((string)friend["Nickname"], (int)friend["FollowedBy"]));

                await anna.Invoke("SendLocation", new { Lat = 52.04, Lng = 6.0, ParticipantId = 1, TimeStamp = DateTimeOffset.Now, NetworkStatus = 4 });
                var update = await pushed.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal((1, 2), ((int)update["Id"], (int)update["Status"]));
                Assert.Null(update["MobilePhoneNumber"]);
                Assert.True((int)update["DistanceWalked"] > 4000);
            }
        }

        [Fact]
        public async Task SendLocationMeasuresTheWalkAlongTheRouteAndPushesTheParticipantToItsOwnConnection()
        {
            await Register("100001", AnnaBorn, "phone-a");
            var along = (await Call("/api/norvevex/CurrentNorvevexDay")).Body["AppRoutes"][0]["Coordinates"].AsArray().Select(c => (int)c["DistanceFromStart"]).ToList();
            var (connection, anna) = await Connect("longPolling", Bearer("1:phone-a"));
            using (connection)
            {
                var updates = new System.Collections.Concurrent.BlockingCollection<JObject>();
                anna.On<JObject>("ParticipantUpdated", updates.Add);
                await anna.Invoke("RegisterParticipant", 1);
                var start = DateTimeOffset.UtcNow.AddHours(-4);

                await anna.Invoke("SendLocation", new { Lat = 52.0, Lng = 6.0, ParticipantId = 1, TimeStamp = start });
                Assert.True(updates.TryTake(out var first, 10000));
                Assert.Equal((2, along[1], along[3], along[5]), ((int)first["Status"], (int)first["DistanceToNextToilet"], (int)first["DistanceToNextWaterPoint"], (int)first["DistanceToNextMedical"]));
                Assert.Equal("0612345671", (string)first["MobilePhoneNumber"]);

                await anna.Invoke("SendLocation", new { Lat = 51.971, Lng = 6.04, ParticipantId = 1, TimeStamp = start.AddHours(4) });
                Assert.True(updates.TryTake(out var near, 10000));
                Assert.Equal((9, along[5], along[6] - along[5], 0), ((int)near["Status"], (int)near["DistanceWalked"], (int)near["DistanceToFinished"], (int)near["DistanceToNextToilet"]));
                Assert.Equal(Math.Round(along[5] / 4000m, 1), (decimal)near["AverageSpeed"]);
            }
        }

        [Fact]
        public async Task HubMethodsAnswerTheAppsTextKeysAsHubErrors()
        {
            await Register("100001", AnnaBorn, "phone-a");
            var (connection, hub) = await Connect("longPolling", Bearer("1:phone-a"));
            using (connection)
            {
                Assert.Equal("FriendNotFound", await HubError(() => hub.Invoke<JObject>("GetFriendByWalkNumber", "1003")));
                Assert.Equal("FriendNotFound", await HubError(() => hub.Invoke<bool>("RemoveFriend", 2)));
                Assert.Equal("NoLongerValid", await HubError(() => hub.Invoke<bool>("SaveBlisterStatus", 2, 1)));
                Assert.True(await hub.Invoke<bool>("Resign", 1, string.Empty));
                Assert.Equal("AlreadyResigned", await HubError(() => hub.Invoke<bool>("Resign", 1, string.Empty)));
                await Assert.ThrowsAsync<InvalidOperationException>(() => hub.Invoke("NoSuchMethod"));

                Assert.Equal("Bram", (string)(await hub.Invoke<JObject>("GetFriendByMobileNumber", "06 1234 5672"))["Nickname"]);
                Assert.Equal(new[] { 2 }, (await hub.Invoke<JArray>("GetFollowingFriends", new[] { 2, 99 })).Select(f => (int)f["Id"]));
                Assert.True(await hub.Invoke<bool>("RemoveFriend", 2));
            }
        }

        [Fact]
        public async Task TwitterSearchNeedsTheTokenThatTheAppsCredentialsGet()
        {
            var basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("norvevex-key:norvevex-secret"));
            var (_, token) = await Call("/twitter/oauth2/token", "grant_type=client_credentials", basic);
            var (_, found) = await Call("/twitter/1.1/search/tweets.json?q=%23norvevex%20day", auth: "bearer " + token["access_token"]);

            Assert.Equal(new[] { "621000000000000002" }, found["statuses"].AsArray().Select(t => (string)t["id_str"]));
            Assert.Equal(HttpStatusCode.Forbidden, (await Call("/twitter/oauth2/token", "grant_type=client_credentials", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("norvevex-key:wrong")))).Status);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Call("/twitter/1.1/search/tweets.json?q=day", auth: "bearer wrong")).Status);
        }

        [Fact]
        public async Task CmsAnswersByVersionLanguageAndDateAndRefusesWhatItLacks()
        {
            Assert.True((bool)(await Call("/cms/version/CheckVersion/Norvevex/0.9/Any", auth: Cms)).Body["UpdateRequired"]);
            Assert.Equal(HttpStatusCode.NotFound, (await Call("/cms/version/CheckVersion/Other/1.0/Any", auth: Cms)).Status);

            Assert.Equal("Over de tocht", (string)(await Call("/cms/api/About", null, Cms, "Accept-Language", "fr-FR")).Body["Title"]);
            Assert.Equal("Heat warning", (string)(await Call("/cms/api/Alert", null, Cms, "Accept-Language", "en")).Body["Title"]);
            Assert.Null((await Call("/cms/api/Alert", null, Cms, "Accept-Language", "en-US", "LastCmsSyncDate", "07/20/2015 00:00:00")).Body);

            Assert.Equal(HttpStatusCode.NotFound, (await Call("/cms/api/Nothing", auth: Cms)).Status);
            var (status, error) = await Call("/cms/files/99", auth: Cms);
            Assert.Equal((HttpStatusCode.NotFound, 2001), (status, (int)error["ExceptionResultTypeValue"]));
        }
    }
}
