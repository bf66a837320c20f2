namespace Norvevex.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Acr.MvvmCross.Plugins.DeviceInfo;
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.Plugins.Messenger;
    using Fentavio.WelviTo.FfeDomain.Domain.Enums;
    using Fentavio.WelviTo.Fma.Mvx.Cms;
    using Fentavio.WelviTo.Fma.Mvx.Cms.Interfaces;
    using Fentavio.WelviTo.Fma.Mvx.Message;
    using Fentavio.WelviTo.Fma.Mvx.Security;
    using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
    using Fentavio.WelviTo.Norvevex.Participant.Core;
    using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
    using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
    using Fentavio.WelviTo.Norvevex.Shared.Core;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Net;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Services;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Utils;
    using Melrivan.Uncommon.Net;
    using Melrivan.Uncommon.Security;
    using Xunit;
    using CmsFile = Fentavio.WelviTo.Fma.Mvx.Business.CmsFile;
    using Domain = Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
    using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;

    /// <summary>
    /// The stand-in server (stubs/Server) with its shipped data, started once on a free loopback port
    /// when the test assembly loads; the apps' settings point at it before anything reads them.
    /// </summary>
    public static class LocalServer
    {
        public static readonly string Data = Path.Combine(Path.GetTempPath(), "norvevex-tests", "data-" + Guid.NewGuid().ToString("N"));
        public static string Url;

        [ModuleInitializer]
        internal static void Start()
        {
            CopyData();
            var server = Norvevex.Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", Data });
            server.StartAsync().GetAwaiter().GetResult();
            Url = server.Urls.Single();
            Environment.SetEnvironmentVariable("NORVEVEX_API_URL", Url + "/api");
            Environment.SetEnvironmentVariable("NORVEVEX_HUB_URL", Url + "/");
            Environment.SetEnvironmentVariable("NORVEVEX_VERSION_URL", Url + "/cms/version");
            Environment.SetEnvironmentVariable("NORVEVEX_TWITTER_URL", Url + "/twitter");
            Environment.SetEnvironmentVariable("NORVEVEX_CONNECTIVITY_HOST", "127.0.0.1");
        }

        /// <summary>
        /// The shipped data, with the event on now (day 1 is today, the walk started six hours ago)
        /// and sixteen more walkers for the app tests: 101..116, registration 100101.., walk number
        /// 2001.., phone 06555001.., born 1980-01-01, on the 30 km route; 114 has walked two days.
        /// </summary>
        private static void CopyData()
        {
            var shipped = Path.Combine(AppContext.BaseDirectory, "data");
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(Data, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            var now = DateTime.UtcNow;
            var days = new JsonArray(Enumerable.Range(0, 5).Select(d => (JsonNode)new JsonObject
            {
                ["Id"] = d + 1, ["NorvevexDayType"] = d,
                ["StartTime"] = now.AddHours(24 * (d - 1) - 12), ["EndTime"] = now.AddHours(24 * (d - 1) + 12),
                ["WalkingStartTime"] = d == 0 ? null : now.AddHours(24 * (d - 1) - 6), ["WalkingEndTime"] = d == 0 ? null : now.AddHours(24 * (d - 1) + 6),
            }).ToArray());
            File.WriteAllText(Path.Combine(Data, "days.json"), days.ToJsonString());

            var walkers = Read("participants.json").AsArray();
            for (var i = 1; i <= 16; i++)
            {
                var histories = new JsonArray();
                for (var day = 1; i == 14 && day <= 2; day++)
                {
                    histories.Add(new JsonObject
                    {
                        ["Id"] = 100 + day, ["RouteType"] = 1, ["NorvevexDay"] = day, ["AverageSpeed"] = day == 1 ? "5.5" : "4.8", ["TimeWalked"] = day == 1 ? "05:30" : "06:15",
                        ["StarTime"] = "2014-07-1" + (4 + day) + "T05:0" + day + ":00Z", ["FinishTime"] = "2014-07-1" + (4 + day) + "T1" + day + ":00:00Z",
                    });
                }

                walkers.Add(new JsonObject
                {
                    ["Id"] = 100 + i, ["RegistrationNumber"] = "100" + (100 + i), ["DateOfBirth"] = "1980-01-01T00:00:00", ["MobilePhoneNumber"] = "06555001" + (10 + i),
                    ["WalkNumber"] = (2000 + i).ToString(), ["Nickname"] = "Walker" + (100 + i), ["RouteType"] = 1, ["Status"] = 0, ["Language"] = 0, ["Avatar"] = 0,
                    ["AllowBeingFollowed"] = true, ["DeviceId"] = null, ["Histories"] = histories,
                });
            }

            File.WriteAllText(Path.Combine(Data, "participants.json"), walkers.ToJsonString());
        }

        /// <summary>A JSON file of the server's data folder (its files start with a comment).</summary>
        public static JsonNode Read(string name) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(Data, name)), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
    }

    /// <summary>The apps' own code (participant app setup, CMS sync, Twitter search, socket) against the stand-in server.</summary>
    public class ServerTests
    {
        public ServerTests()
        {
            TestContainer.Reset();
            Mvx.RegisterSingleton<IDeviceInfoService>(new DeviceInfoService());
            new App("en-US").Initialize();
            SyncService.ResetCallbackState();
        }

        /// <summary>The version check as 004 MainViewModel.InitializeCmsSync makes it, with the app's CMS token.</summary>
        private static async Task CheckVersion()
        {
            UncommonRequestHelper.SecurityContext = SyncService.SecurityContext = Mvx.Resolve<ISecurityContext>();
            CmsServiceInfo.InitializeDefault(NorvevexConstants.VersionServiceUrl, "1.0", "Any", "Norvevex", Mvx.Resolve<ISecurityContext>());
            await CmsServiceInfo.Default.RetrieveVersionInfo();
        }

        private static int[] Ids(IEnumerable<JsonNode> list, EStatus status = EStatus.Published) =>
            list.Where(i => (int)i["Status"] == (int)status).Select(i => (int)i["Id"]).OrderBy(i => i).ToArray();

        private static byte[] DataFile(int id, string name = "File") =>
            File.ReadAllBytes(Path.Combine(LocalServer.Data, "files", (string)LocalServer.Read("files.json").AsArray().First(f => (int)f["Id"] == id)[name]));

        /// <summary>The walker signed in on this device (the first of the data), then the socket connected as that walker.</summary>
        private static async Task<JsonNode> ConnectSocket()
        {
            var me = await SignIn(0);
            ParticipantSessionState.Instance.RegisteredParticipantId = (int)me["Id"];
            NorvevexSocket.SetInitTask();
            await NorvevexSocket.InitTask;
            Assert.True(NorvevexSocket.IsInitialized());
            return me;
        }

        /// <summary>Registers the walker of the data at that index on this device through 004 LoginService.</summary>
        private static async Task<JsonNode> SignIn(int index)
        {
            var w = LocalServer.Read("participants.json")[index];
            await Mvx.Resolve<ILoginService>().Login(new Domain.RegisterRequest
            {
                RegistrationNumber = (string)w["RegistrationNumber"], DateOfBirth = (DateTime)w["DateOfBirth"], MobilePhoneNumber = (string)w["MobilePhoneNumber"],
                Nickname = (string)w["Nickname"], AllowBeingFollowed = (bool)w["AllowBeingFollowed"], OverrideRegistration = true,
            });
            return w;
        }

        [Fact]
        public async Task TheVersionCheckMakesThisServersCmsEndpointsAvailable()
        {
            await CheckVersion();

            Assert.True(CmsServiceInfo.IsInitialized);
            Assert.True(await CmsServiceInfo.Default.HasEndpointsAvailable());
            Assert.Equal((LocalServer.Url + "/cms/api/News", LocalServer.Url + "/cms/files/1"), (CmsServiceInfo.Default.GetApiEndpoint("News"), CmsServiceInfo.Default.GetFileEndpoint("1")));
        }

        [Fact]
        public async Task TheSyncStoresThePublishedContentOfTheLanguageRemovesDeletedItemsAndDownloadsRouteImages()
        {
            // As 004 Login sets them for a walker of the 40 km route.
            (SessionState.App, SessionState.RouteType, SessionState.LocalizedLanguageCode) = (EAppType.Participant, ERouteType.T40, ELocalizedLanguageCode.enUS);
            var cms = LocalServer.Read("cms/en-US.json");
            var news = cms["News"].AsArray().Where(n => ((string)n["Showfor"]).Split(';').Contains("Participant") && ((string)n["Showforroute"]).Split(';').Contains("T40")).ToList();
            var deleted = Ids(news, EStatus.Deleted);
            Assert.NotEmpty(deleted);
            News.Save(new Domain.News { Id = deleted[0], ShowFor = "Participant", ShowForRoute = "T40" });
            SyncProgress done = null;
            SyncService.SyncSuccessAsyncCallback = p => done = p;
            await CheckVersion();

            await new NorvevexSyncService().ProcessSync();

            Assert.Equal("CmsSynchronizeSuccessful", done?.Message);
            News.Initialize();
            await News.GetAllAsync();
            Assert.Equal(Ids(news), News.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            Assert.Equal(Ids(cms["StartBlock"].AsArray()), StartBlock.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            Assert.Equal(Ids(cms["Weather"].AsArray()), Weather.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            Assert.Equal(Ids(cms["Almanac"].AsArray()), Almanac.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            Assert.Equal(((string)cms["About"]["Title"], (string)cms["Alert"]["Title"]), (About.Get().DomainEntity.Title, Alert.Get().DomainEntity.Title));
            var routes = RouteInformation.GetAll().Select(r => r.DomainEntity).OrderBy(r => r.Id).ToList();
            Assert.Equal(Ids(cms["Route"].AsArray()), routes.Select(r => r.Id));
            foreach (var route in routes)
            {
                Assert.Equal(DataFile(route.ImageId), File.ReadAllBytes(route.Image.LocalLocator));
                Assert.Equal(route.ImageId + "_" + Language.Id, Path.GetFileName(CmsFile.GetEntityById(route.ImageId.ToString()).LocalLocator));
            }
        }

        [Fact]
        public async Task TheSyncDownloadsSyncableFilesWithThumbnailsAndSucceedsThoughTheServerLacksOne()
        {
            var missing = LocalServer.Read("files.json").AsArray().Max(f => (int)f["Id"]) + 1;
            CmsFile.Save(new Fentavio.WelviTo.Fma.Mvx.Cms.CmsFile { Id = 1, Syncable = true, LocalFileName = "map", LocalThumbnailFileName = "map-thumb" });
            CmsFile.Save(new Fentavio.WelviTo.Fma.Mvx.Cms.CmsFile { Id = missing, Syncable = true, LocalFileName = "gone", LocalThumbnailFileName = "gone-thumb" });
            SyncProgress done = null;
            SyncService.SyncSuccessAsyncCallback = p => done = p;
            await CheckVersion();

            await Mvx.Resolve<ISyncService>().ProcessSyncAsync(new Func<Task>[0]);

            Assert.Equal("CmsSynchronizeSuccessful", done?.Message);
            var file = CmsFile.GetEntityById("1");
            Assert.True(file.FilesSynced);
            Assert.Equal(DataFile(1), File.ReadAllBytes(file.LocalLocator));
            Assert.Equal(DataFile(1, "Thumbnail"), File.ReadAllBytes(file.LocalThumbnailLocator));
            Assert.False(CmsFile.GetEntityById(missing.ToString()).FilesSynced);
        }

        [Fact]
        public async Task ASyncWithoutTheCmsTokenEndsInTheErrorCallback()
        {
            ServiceExceptionResult error = null;
            SyncProgress done = null;
            SyncService.SyncErrorAsyncCallback = (status, result) => error = result;
            SyncService.SyncSuccessAsyncCallback = p => done = p;
            await CheckVersion();
            UncommonRequestHelper.SecurityContext = null;

            await new NorvevexSyncService().ProcessSync();

            Assert.Equal(HttpStatusCode.Unauthorized, error?.HttpStatusCode);
            Assert.Null(done);
            Assert.Empty(News.GetAll());
        }

        [Fact]
        public async Task TheTwitterSearchFindsTheTweetsHoldingEveryWordOfTheQuery()
        {
            var settings = LocalServer.Read("settings.json");
            var twitter = Mvx.Resolve<ITwitterService>();
            twitter.Initialize(new TwitterSecurityContext((string)settings["TwitterKey"], (string)settings["TwitterSecret"]));

            foreach (var query in new[] { "#norvevex day", "#norvevex" })
            {
                var expected = LocalServer.Read("tweets.json").AsArray().Count(t => query.Split(' ').All(w => ((string)t["text"]).Contains(w, StringComparison.OrdinalIgnoreCase)));
                Assert.Equal(expected, (await twitter.GetTweetsBySeachQuery(Uri.EscapeDataString(query))).Count);
            }
        }

        [Fact]
        public async Task TheTwitterSearchWithWrongCredentialsFindsNothing()
        {
            var twitter = Mvx.Resolve<ITwitterService>();
            twitter.Initialize(new TwitterSecurityContext((string)LocalServer.Read("settings.json")["TwitterKey"], "wrong"));

            Assert.Empty(await twitter.GetTweetsBySeachQuery("%23norvevex"));
        }

        [Fact]
        public async Task TheSocketFindsAFollowableWalkerByWalkNumberAndRefusesOneWhoIsNot()
        {
            var me = await ConnectSocket();
            var walkers = LocalServer.Read("participants.json").AsArray();
            var other = walkers.First(w => (int)w["Id"] != (int)me["Id"] && (bool)w["AllowBeingFollowed"]);
            var hidden = walkers.First(w => !(bool)w["AllowBeingFollowed"]);

            var friend = await NorvevexSocket.GetFriendByWalkNumber((string)other["WalkNumber"]);

            Assert.Equal(((int)other["Id"], (string)other["Nickname"]), (friend.Id, friend.Nickname));
            var refused = await Assert.ThrowsAsync<NorvevexException>(() => NorvevexSocket.GetFriendByWalkNumber((string)hidden["WalkNumber"]));
            Assert.Equal("FriendNotFound", refused.LocalizedErrorString);
        }

        [Fact]
        public async Task AFollowedWalkersChangeOnAnotherConnectionIsPushedIntoTheFriendStore()
        {
            var other = await SignIn(1);
            var id = (int)other["Id"];
            await ConnectSocket();
            var wanted = (EBlisterStatus)(((int)(await NorvevexSocket.GetFriendByWalkNumber((string)other["WalkNumber"])).BlisterStatus + 1) % 4);
            var pushed = new TaskCompletionSource<Domain.Friend>();
            var token = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<Friend>>(m =>
            {
                if (m.Object.DomainEntity.BlisterStatus == wanted)
                {
                    pushed.TrySetResult(m.Object.DomainEntity);
                }
            });
            var otherPhone = new SocketHub(id);
            await otherPhone.Init();

            Assert.True(await otherPhone.SaveBlisterStatus(id, wanted));

            Assert.Equal(id, (await pushed.Task.WaitAsync(TimeSpan.FromSeconds(10))).Id);
            Assert.Equal(wanted, Friend.GetById(id.ToString()).DomainEntity.BlisterStatus);
            otherPhone.Stop();
            Mvx.Resolve<IMvxMessenger>().Unsubscribe<MessageBase<Friend>>(token);
        }
    }
}
