/*
 * Runs the apps' own services against the local server that LocalServer starts when the assembly
 * loads, and checks the results against the server's data files. The constructor rebuilds the
 * container for every test. Sync tests call CheckVersion first so the CMS endpoints are known,
 * then run a sync and compare the stored entities with expectations computed from the JSON data.
 * Socket tests sign walkers in through the login service, connect the socket as the first walker,
 * and watch friend lookups and pushed messages.
 */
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

    /// <summary>The apps' own code (participant app setup, CMS sync, Twitter search, socket) against the stand-in server.</summary>
    public class ServerTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from a reset container, a
        /// registered device info service, the app initialized for en-US and cleared sync
        /// callbacks. The callbacks are static fields of SyncService, so a callback left by an
        /// earlier test would otherwise still fire.
        /// </summary>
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
            // The chained assignment gives the request helper and the sync service the same
            // security context from the container. ASyncWithoutTheCmsTokenEndsInTheErrorCallback
            // later clears only the helper's copy.
            UncommonRequestHelper.SecurityContext = SyncService.SecurityContext = Mvx.Resolve<ISecurityContext>();
            CmsServiceInfo.InitializeDefault(NorvevexConstants.VersionServiceUrl, "1.0", "Any", "Norvevex", Mvx.Resolve<ISecurityContext>());
            await CmsServiceInfo.Default.RetrieveVersionInfo();
        }

        /// <summary>
        /// Builds the expected ids from data items: only those with the given status, sorted
        /// ascending so they line up with app results ordered the same way. For example, published
        /// items 3 and 1 plus a deleted item 2 give [1, 3] by default and [2] for EStatus.Deleted.
        /// </summary>
        private static int[] Ids(IEnumerable<JsonNode> list, EStatus status = EStatus.Published) =>
            list.Where(i => (int)i["Status"] == (int)status).Select(i => (int)i["Id"]).OrderBy(i => i).ToArray();

        /// <summary>
        /// Finds the files.json entry with that Id and takes the file name from its "File" field,
        /// or from another field such as "Thumbnail". It then reads those bytes from the files
        /// folder of the server's data. First throws if no entry has the id.
        /// </summary>
        private static byte[] DataFile(int id, string name = "File") =>
            File.ReadAllBytes(Path.Combine(LocalServer.Data, "files", (string)LocalServer.Read("files.json").AsArray().First(f => (int)f["Id"] == id)[name]));

        /// <summary>The walker signed in on this device (the first of the data), then the socket connected as that walker.</summary>
        private static async Task<JsonNode> ConnectSocket()
        {
            // Index 0 is the first shipped walker; the sixteen walkers LocalServer adds are
            // appended after the shipped ones.
            var me = await SignIn(0);
            // Set before SetInitTask so the socket connects as this walker.
            ParticipantSessionState.Instance.RegisteredParticipantId = (int)me["Id"];
            // SetInitTask starts the connection and InitTask is the task to await for it;
            // IsInitialized then confirms that it succeeded.
            NorvevexSocket.SetInitTask();
            await NorvevexSocket.InitTask;
            Assert.True(NorvevexSocket.IsInitialized());
            return me;
        }

        /// <summary>Registers the walker of the data at that index on this device through 004 LoginService.</summary>
        private static async Task<JsonNode> SignIn(int index)
        {
            // Read fresh from the data folder each time, so the request carries exactly what the
            // server holds for that walker.
            var w = LocalServer.Read("participants.json")[index];
            await Mvx.Resolve<ILoginService>().Login(new Domain.RegisterRequest
            {
                RegistrationNumber = (string)w["RegistrationNumber"], DateOfBirth = (DateTime)w["DateOfBirth"], MobilePhoneNumber = (string)w["MobilePhoneNumber"],
                Nickname = (string)w["Nickname"], AllowBeingFollowed = (bool)w["AllowBeingFollowed"], OverrideRegistration = true,
            });
            // The data node is returned rather than app state, so callers compare app results
            // against the server's own data.
            return w;
        }

        [Fact]
        public async Task TheVersionCheckMakesThisServersCmsEndpointsAvailable()
        {
            // Fetches the version info from the URL the app's constants hold; the endpoint URLs
            // asserted below come from that response.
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
            // CMS content file of the en-US language, matching the language code set above.
            var cms = LocalServer.Read("cms/en-US.json");
            // Keeps the news shown to the participant app on the T40 route. Both fields are
            // semicolon lists, so "Participant;Follower" with "T30;T40" qualifies.
            var news = cms["News"].AsArray().Where(n => ((string)n["Showfor"]).Split(';').Contains("Participant") && ((string)n["Showforroute"]).Split(';').Contains("T40")).ToList();
            // NotEmpty makes sure the data holds a deleted item; without one, the removal checked
            // below would prove nothing.
            var deleted = Ids(news, EStatus.Deleted);
            Assert.NotEmpty(deleted);
            // A locally stored copy of a deleted item, which the sync must remove.
            News.Save(new Domain.News { Id = deleted[0], ShowFor = "Participant", ShowForRoute = "T40" });
            SyncProgress done = null;
            // The callback records the progress it gets; done stays null if the sync never reports
            // success.
            SyncService.SyncSuccessAsyncCallback = p => done = p;
            // The version check must come before the sync so the CMS endpoints are available.
            await CheckVersion();

            await new NorvevexSyncService().ProcessSync();

            Assert.Equal("CmsSynchronizeSuccessful", done?.Message);
            // News is initialized again and reloaded, so the list checked is the one read back
            // after the sync.
            News.Initialize();
            await News.GetAllAsync();
            // Only published ids are expected, so the deleted item saved above, and any item of
            // another status, must be gone.
            Assert.Equal(Ids(news), News.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            // Start blocks, weather and almanac entries are not filtered by app or route, so all
            // their published ids are expected.
            Assert.Equal(Ids(cms["StartBlock"].AsArray()), StartBlock.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            Assert.Equal(Ids(cms["Weather"].AsArray()), Weather.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            Assert.Equal(Ids(cms["Almanac"].AsArray()), Almanac.GetAll().Select(n => n.DomainEntity.Id).OrderBy(i => i));
            Assert.Equal(((string)cms["About"]["Title"], (string)cms["Alert"]["Title"]), (About.Get().DomainEntity.Title, Alert.Get().DomainEntity.Title));
            var routes = RouteInformation.GetAll().Select(r => r.DomainEntity).OrderBy(r => r.Id).ToList();
            Assert.Equal(Ids(cms["Route"].AsArray()), routes.Select(r => r.Id));
            foreach (var route in routes)
            {
                // Each route's downloaded image must equal the server's file byte for byte.
                Assert.Equal(DataFile(route.ImageId), File.ReadAllBytes(route.Image.LocalLocator));
                // The local file name is the image id, an underscore and the language id, for
                // example image 5 gives "5_" followed by Language.Id.
                Assert.Equal(route.ImageId + "_" + Language.Id, Path.GetFileName(CmsFile.GetEntityById(route.ImageId.ToString()).LocalLocator));
            }
        }

        [Fact]
        public async Task TheSyncDownloadsSyncableFilesWithThumbnailsAndSucceedsThoughTheServerLacksOne()
        {
            // One above the highest id in files.json, so the server has no file with this id.
            var missing = LocalServer.Read("files.json").AsArray().Max(f => (int)f["Id"]) + 1;
            // Both entries are marked syncable with local names, so the sync tries to download the
            // file and thumbnail for each.
            CmsFile.Save(new Fentavio.WelviTo.Fma.Mvx.Cms.CmsFile { Id = 1, Syncable = true, LocalFileName = "map", LocalThumbnailFileName = "map-thumb" });
            CmsFile.Save(new Fentavio.WelviTo.Fma.Mvx.Cms.CmsFile { Id = missing, Syncable = true, LocalFileName = "gone", LocalThumbnailFileName = "gone-thumb" });
            SyncProgress done = null;
            SyncService.SyncSuccessAsyncCallback = p => done = p;
            await CheckVersion();

            // No extra sync steps are passed; the downloads checked below come from the sync
            // service itself.
            await Mvx.Resolve<ISyncService>().ProcessSyncAsync(new Func<Task>[0]);

            Assert.Equal("CmsSynchronizeSuccessful", done?.Message);
            var file = CmsFile.GetEntityById("1");
            Assert.True(file.FilesSynced);
            Assert.Equal(DataFile(1), File.ReadAllBytes(file.LocalLocator));
            Assert.Equal(DataFile(1, "Thumbnail"), File.ReadAllBytes(file.LocalThumbnailLocator));
            // The file the server lacks stays unsynced, yet the success callback above still
            // fires.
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
            // Cleared after the version check has succeeded, so only the sync's own requests go
            // out without the CMS token and the server answers 401.
            UncommonRequestHelper.SecurityContext = null;

            await new NorvevexSyncService().ProcessSync();

            Assert.Equal(HttpStatusCode.Unauthorized, error?.HttpStatusCode);
            // Neither the success callback nor any stored news may follow a failed sync.
            Assert.Null(done);
            Assert.Empty(News.GetAll());
        }

        [Fact]
        public async Task TheTwitterSearchFindsTheTweetsHoldingEveryWordOfTheQuery()
        {
            var settings = LocalServer.Read("settings.json");
            var twitter = Mvx.Resolve<ITwitterService>();
            // Key and secret come from the server's settings.json, so these are credentials the
            // server accepts.
            twitter.Initialize(new TwitterSecurityContext((string)settings["TwitterKey"], (string)settings["TwitterSecret"]));

            foreach (var query in new[] { "#norvevex day", "#norvevex" })
            {
                // Expected count: tweets whose text contains every space-separated word of the
                // query, ignoring case. "#norvevex day" needs both words, while "#norvevex" needs
                // one.
                var expected = LocalServer.Read("tweets.json").AsArray().Count(t => query.Split(' ').All(w => ((string)t["text"]).Contains(w, StringComparison.OrdinalIgnoreCase)));
                // The query goes out escaped, so "#norvevex day" is sent as "%23norvevex%20day".
                Assert.Equal(expected, (await twitter.GetTweetsBySeachQuery(Uri.EscapeDataString(query))).Count);
            }
        }

        [Fact]
        public async Task TheTwitterSearchWithWrongCredentialsFindsNothing()
        {
            var twitter = Mvx.Resolve<ITwitterService>();
            twitter.Initialize(new TwitterSecurityContext((string)LocalServer.Read("settings.json")["TwitterKey"], "wrong"));

            // "%23norvevex" is "#norvevex" escaped; a wrong secret must give an empty list rather
            // than an exception.
            Assert.Empty(await twitter.GetTweetsBySeachQuery("%23norvevex"));
        }

        [Fact]
        public async Task TheSocketFindsAFollowableWalkerByWalkNumberAndRefusesOneWhoIsNot()
        {
            var me = await ConnectSocket();
            var walkers = LocalServer.Read("participants.json").AsArray();
            // First throws if the data has no other followable walker or no walker who refuses to
            // be followed, so the data must hold both.
            var other = walkers.First(w => (int)w["Id"] != (int)me["Id"] && (bool)w["AllowBeingFollowed"]);
            var hidden = walkers.First(w => !(bool)w["AllowBeingFollowed"]);

            var friend = await NorvevexSocket.GetFriendByWalkNumber((string)other["WalkNumber"]);

            Assert.Equal(((int)other["Id"], (string)other["Nickname"]), (friend.Id, friend.Nickname));
            // A walker who does not allow being followed must not be returned; the socket call
            // throws with the FriendNotFound error string instead.
            var refused = await Assert.ThrowsAsync<NorvevexException>(() => NorvevexSocket.GetFriendByWalkNumber((string)hidden["WalkNumber"]));
            Assert.Equal("FriendNotFound", refused.LocalizedErrorString);
        }

        [Fact]
        public async Task AFollowedWalkersChangeOnAnotherConnectionIsPushedIntoTheFriendStore()
        {
            // Walker 1 signs in before ConnectSocket signs in walker 0, whose socket receives the
            // push.
            var other = await SignIn(1);
            var id = (int)other["Id"];
            await ConnectSocket();
            // Steps the current blister status one value on, wrapping after four, so the wanted
            // value always differs from the current one. For example, 3 gives (3 + 1) % 4 = 0.
            var wanted = (EBlisterStatus)(((int)(await NorvevexSocket.GetFriendByWalkNumber((string)other["WalkNumber"])).BlisterStatus + 1) % 4);
            var pushed = new TaskCompletionSource<Domain.Friend>();
            // Only a friend message with the wanted status completes the task; TrySetResult
            // ignores later matching messages.
            var token = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<Friend>>(m =>
            {
                if (m.Object.DomainEntity.BlisterStatus == wanted)
                {
                    pushed.TrySetResult(m.Object.DomainEntity);
                }
            });
            // A second hub as walker 1 plays that walker's own phone, making the change on another
            // connection.
            var otherPhone = new SocketHub(id);
            await otherPhone.Init();

            Assert.True(await otherPhone.SaveBlisterStatus(id, wanted));

            // WaitAsync throws a TimeoutException if no matching push arrives within 10 seconds.
            Assert.Equal(id, (await pushed.Task.WaitAsync(TimeSpan.FromSeconds(10))).Id);
            // The pushed change must also be in the local friend store, not only in the message.
            Assert.Equal(wanted, Friend.GetById(id.ToString()).DomainEntity.BlisterStatus);
            // The second hub is stopped and the subscription removed so neither outlives the test.
            otherPhone.Stop();
            Mvx.Resolve<IMvxMessenger>().Unsubscribe<MessageBase<Friend>>(token);
        }
    }
}
