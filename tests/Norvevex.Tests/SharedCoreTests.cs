/*
 * Tests Shared.Core's business layer, presentations, mappers and view models without a server.
 * Fake services return fixed data. The constructor resets the container and runs the registrations
 * the apps make, and each test then registers the fakes or dispatchers it needs. QueuedMainThread
 * holds main-thread work back so a test can publish messages before that work runs. NoPresenter
 * lets view model commands navigate without a user interface.
 */
namespace Norvevex.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Cirrious.CrossCore;
    using Fentavio.WelviTo.FfeDomain.Domain.Enums;
    using Fentavio.WelviTo.Fma.Mvx.Cms;
    using Fentavio.WelviTo.Fma.Mvx.Language;
    using Fentavio.WelviTo.Fma.Mvx.Presentation;
    using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Mappers;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Services;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
    using Xunit;
    using Domain = Fentavio.WelviTo.Norvevex.Shared.Core.Domain;

    /// <summary>
    /// The generic IBaseService members throw NotImplementedException, so a code path that calls
    /// them fails the test; each fake implements only its own getter.
    /// </summary>
    public abstract class FakeService<T> : IBaseService<T>
    {
        public Task<IList<T>> GetEntitiesAsync() => throw new NotImplementedException();

        public Task<T> GetEntityAsync() => throw new NotImplementedException();
    }

    public class FakeStartBlockService : FakeService<Domain.StartBlock>, IStartBlockService
    {
        /// <summary>
        /// A public field, so a test can swap the items after construction and before the sync.
        /// </summary>
        public IList<Domain.StartBlock> Items = new List<Domain.StartBlock>();

        /// <summary>
        /// Wraps whatever list Items holds at call time, so a list assigned after registration is
        /// what the sync receives.
        /// </summary>
        public Task<IList<Domain.StartBlock>> GetStartBlocksAsync() => Task.FromResult(Items);
    }

    public class FakeNewsService : FakeService<Domain.News>, INewsService
    {
        /// <summary>
        /// A new empty list on each call, so the sync finds no news, weather, route information or
        /// almanac entries.
        /// </summary>
        public Task<IList<Domain.News>> GetNewsAsync() => Task.FromResult<IList<Domain.News>>(new List<Domain.News>());
    }

    public class FakeWeatherService : FakeService<Domain.Weather>, IWeatherService
    {
        public Task<IList<Domain.Weather>> GetWeatherAsync() => Task.FromResult<IList<Domain.Weather>>(new List<Domain.Weather>());
    }

    public class FakeAboutService : FakeService<Domain.About>, IAboutService
    {
        /// <summary>
        /// About and alert resolve to null, so the sync gets no single item for either.
        /// </summary>
        public Task<Domain.About> GetAboutAsync() => Task.FromResult<Domain.About>(null);
    }

    public class FakeAlertService : FakeService<Domain.Alert>, IAlertService
    {
        public Task<Domain.Alert> GetAlertAsync() => Task.FromResult<Domain.Alert>(null);
    }

    public class FakeRouteInformationService : FakeService<Domain.RouteInformation>, IRouteInformationService
    {
        public Task<IList<Domain.RouteInformation>> GetRouteInformationsAsync() => Task.FromResult<IList<Domain.RouteInformation>>(new List<Domain.RouteInformation>());
    }

    public class FakeAlmanacService : FakeService<Domain.Almanac>, IAlmanacService
    {
        public Task<IList<Domain.Almanac>> GetAlmanacsAsync() => Task.FromResult<IList<Domain.Almanac>>(new List<Domain.Almanac>());
    }

    public class FakeRouteService : FakeService<Domain.Route>, IRouteService
    {
        /// <summary>
        /// Left null unless a test sets it; GetCurrentAppRoutes then returns a completed task
        /// holding null.
        /// </summary>
        public Domain.RouteReponse Response;

        public Task<Domain.RouteReponse> GetCurrentAppRoutes() => Task.FromResult(Response);
    }

    /// <summary>Shared.Core's own registrations over a fresh container, as the apps make them.</summary>
    public class SharedCoreTests
    {
        /// <summary>
        /// Runs the shared app setup and the CMS, mapper and service bindings in the order the apps
        /// use, over a fresh container for each test.
        /// </summary>
        public SharedCoreTests()
        {
            TestContainer.Reset();
            new Fentavio.WelviTo.Norvevex.Shared.Core.SharedApp().Initialize();
            CmsBindings.RegisterBindings();
            MapperBindings.RegisterBindings();
            ServiceBindings.RegisterBindings();
            Fentavio.WelviTo.Fma.Mvx.Business.CmsFile.Initialize();
        }

        /// <summary>
        /// Builds a start block with a fixed start time; only the id, walk number identifier and
        /// status vary between tests.
        /// </summary>
        private static Domain.StartBlock Block(int id, string identifier, EStatus status) =>
            new Domain.StartBlock { Id = id, WalkNumberIdentifier = identifier, Start = "08:00", Status = status };

        [Fact]
        public async Task TheSyncKeepsPublishedItemsRemovesDeletedOnesAndUpdatesChangedOnes()
        {
            // Every CMS service gets a fake before the sync runs; only the start block fake
            // returns items.
            var startBlocks = new FakeStartBlockService();
            Mvx.RegisterSingleton<IStartBlockService>(startBlocks);
            Mvx.RegisterSingleton<INewsService>(new FakeNewsService());
            Mvx.RegisterSingleton<IWeatherService>(new FakeWeatherService());
            Mvx.RegisterSingleton<IAboutService>(new FakeAboutService());
            Mvx.RegisterSingleton<IAlertService>(new FakeAlertService());
            Mvx.RegisterSingleton<IRouteInformationService>(new FakeRouteInformationService());
            Mvx.RegisterSingleton<IAlmanacService>(new FakeAlmanacService());
            StartBlock.Initialize();
            // Locally stored: block 1 with identifier "3" and block 2 with "4". The service then
            // sends block 1 changed to "30", block 2 deleted, block 3 new and published, and block
            // 4 not published. Only "30" and "5" should remain.
            StartBlock.Save(Block(1, "3", EStatus.Published));
            StartBlock.Save(Block(2, "4", EStatus.Published));
            startBlocks.Items = new[] { Block(1, "30", EStatus.Published), Block(2, "4", EStatus.Deleted), Block(3, "5", EStatus.Published), Block(4, "6", EStatus.NotPublished) };

            await new NorvevexSyncService().ProcessSync();

            // Initialized again and reloaded, so the check reads the stored blocks after the sync.
            StartBlock.Initialize();
            await StartBlock.GetAllAsync();
            Assert.Equal(new[] { "30", "5" }, StartBlock.GetAll().Select(b => b.DomainEntity.WalkNumberIdentifier).OrderBy(i => i));
            // The test expects block "30" for walk number 3012 and no block for 7001, which starts
            // with neither "30" nor "5".
            Assert.Equal("30", StartBlock.GetStartBlockForWalkNumber("3012").DomainEntity.WalkNumberIdentifier);
            Assert.Null(StartBlock.GetStartBlockForWalkNumber("7001"));
        }

        [Fact]
        public async Task ASyncStepThatThrowsEndsInTheErrorCallbackAndLetsTheNextSyncRun()
        {
            // Reset first so callbacks left by another test cannot count here.
            SyncService.ResetCallbackState();
            var errors = 0;
            SyncService.SyncErrorAsyncCallback = (status, result) => errors++;

            // The second run would not report its error if the first run had left the service
            // syncing, so two errors show that the state was released.
            await new SyncService().ProcessSyncAsync(new Func<Task>[] { () => throw new InvalidOperationException() });
            await new SyncService().ProcessSyncAsync(new Func<Task>[] { () => throw new InvalidOperationException() });

            Assert.Equal(2, errors);
            Assert.False(SyncService.IsSyncing);
            // Reset again so this test's counting callback does not outlive it.
            SyncService.ResetCallbackState();
        }

        [Fact]
        public async Task RoutesPoisAndDaysFromTheServiceAreStoredAndARouteIsFoundByType()
        {
            // Two routes, one point of interest and one day in a single response; ServerTime is
            // UTC.
            Mvx.RegisterSingleton<IRouteService>(new FakeRouteService
            {
                Response = new Domain.RouteReponse
                {
                    AppRoutes = new[] { new Domain.Route { Id = 1, RouteType = ERouteType.T30, RouteLength = 30000 }, new Domain.Route { Id = 2, RouteType = ERouteType.T40, RouteLength = 40000 } },
                    AppPois = new[] { new Domain.Poi { Id = 1, PoiType = EPoiType.Water } },
                    NorvevexDays = new[] { new Domain.NorvevexDay { Id = 1, NorvevexDayType = ENorvevexDay.Day1 } },
                    ServerTime = new DateTime(2026, 7, 14, 5, 0, 0, DateTimeKind.Utc)
                }
            });
            Route.Initialize();
            Poi.Initialize();
            NorvevexDay.Initialize();

            // One service call stores routes, points of interest and days together, as the next
            // two checks show.
            await Route.UpdateFromService();
            Assert.Equal(40000, Route.GetByRouteType(ERouteType.T40).DomainEntity.RouteLength);
            Assert.Equal(ENorvevexDay.Day1, Assert.Single(NorvevexDay.GetAll()).DomainEntity.NorvevexDayType);

            // Route and Poi are initialized again so the following checks only pass if
            // RefreshInitRefesh brings their data back.
            Route.Initialize();
            Poi.Initialize();
            await Route.RefreshInitRefesh();
            Assert.Equal(30000, Route.GetByRouteType(ERouteType.T30).DomainEntity.RouteLength);
            // No T50 route came from the service, so the lookup gives null rather than throwing.
            Assert.Null(Route.GetByRouteType(ERouteType.T50));
            Assert.Equal(EPoiType.Water, Assert.Single(Poi.GetAll()).DomainEntity.PoiType);
        }

        /// <summary>
        /// An underscore form and another English region both map to enUS, while an unsupported
        /// language and an empty string fall back to nlNL.
        /// </summary>
        [Theory]
        [InlineData("en_US", ELocalizedLanguageCode.enUS)]
        [InlineData("en-GB", ELocalizedLanguageCode.enUS)]
        [InlineData("de-DE", ELocalizedLanguageCode.nlNL)]
        [InlineData("", ELocalizedLanguageCode.nlNL)]
        public void TheDeviceLanguageMapsToASupportedOne(string culture, ELocalizedLanguageCode expected)
        {
            Assert.Equal(expected, Language.CheckLanguageSupported(culture));
        }

        [Fact]
        public void SwitchingTheLanguageLoadsItsTexts()
        {
            // Loads texts from this test assembly's resources under "AppResources/Text" with the
            // prefixes given, so the greeting's texts come from the test resources.
            FmaTextProvider.InitializeAndCreateBuilder(new List<Assembly> { GetType().Assembly }, "AppResources/Text", "NORVEVEX", "Shared");

            Language.SetLocalLanguage(ELocalizedLanguageCode.enUS);

            Assert.Equal("Welcome", new GreetingViewModel().TextSource.GetText("Title"));
            // The tag of enUS uses a hyphen, the form the server's CMS file names use.
            Assert.Equal("en-US", Language.GetLanguageTag(ELocalizedLanguageCode.enUS));
        }

        [Fact]
        public void TheFriendMapperGivesKilometresToOneDecimal()
        {
            // Metres become kilometres to one decimal: 12345 gives 12.3 and 27655 gives 27.7,
            // since 27.655 rounds up. The speed of 4.5 is already at one decimal.
            var friend = new FriendMapper().Map(new Domain.Friend { DistanceWalked = 12345, DistanceToFinished = 27655, AverageSpeed = 4.5m });

            Assert.Equal((12.3, 27.7, 4.5), (friend.DistanceWalked, friend.DistanceToFinished, friend.AverageSpeed));
        }

        [Fact]
        public async Task TheCurrentDayIsTheDayWhoseWindowHoldsNow()
        {
            // Now is read once, so Day1's window ended an hour ago and Day2's window runs from an
            // hour ago to an hour ahead.
            var now = DateTime.UtcNow;
            var presentation = SingletonBase<Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay>.Instance;
            presentation.Initialize();
            NorvevexDay.Initialize();

            await NorvevexDay.Store(new[]
            {
                new Domain.NorvevexDay { Id = 1, NorvevexDayType = ENorvevexDay.Day1, StartTime = now.AddDays(-1), EndTime = now.AddHours(-1) },
                new Domain.NorvevexDay { Id = 2, NorvevexDayType = ENorvevexDay.Day2, StartTime = now.AddHours(-1), EndTime = now.AddHours(1) }
            });
            // The presentation can update after Store returns, so the test polls up to 100 times
            // 50 ms, about five seconds, before asserting.
            for (var waited = 0; waited < 100 && !(presentation.CurrentNorvevexDayType == ENorvevexDay.Day2 && presentation.NorvevexStarted); waited++)
            {
                await Task.Delay(50);
            }

            Assert.Equal(ENorvevexDay.Day2, presentation.CurrentNorvevexDayType);
            Assert.True(presentation.NorvevexStarted);

            // Today's weather is the current day's forecast.
            Mvx.RegisterSingleton<IWeatherService>(new FakeWeatherService());
            // Forecasts for both days are stored; the one for Day2, found current above, must be
            // today's.
            Weather.Initialize();
            Weather.Save(new Domain.Weather { Id = 1, NorvevexDay = ENorvevexDay.Day1 });
            Weather.Save(new Domain.Weather { Id = 2, NorvevexDay = ENorvevexDay.Day2 });
            Assert.Equal(2, Weather.GetTodaysWeather().DomainEntity.Id);
        }

        [Fact]
        public void AStartedWalkersDistanceSpeedAndStartBlockTextsAreRaisedWithTheStatus()
        {
            var raised = new List<string>();
            // Distance and speed are set before the status so the status change alone must raise
            // their text properties.
            var participant = new Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Participant { DistanceWalked = 5.2, AverageSpeed = 4.1 };
            participant.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            participant.Status = EParticipantStatus.Started;

            // 5.2 km shows as "5.2" once the walker has started.
            Assert.Equal("5.2", participant.DistanceWalkedAsString);
            Assert.Contains("DistanceWalkedAsString", raised);
            Assert.Contains("AverageSpeedAsString", raised);
            Assert.Contains("WalkNumberStartBlockString", raised);
        }

        /// <summary>A main thread that runs what is asked of it once it gets to it, and at once what it asks of itself.</summary>
        private class QueuedMainThread : Cirrious.CrossCore.Core.IMvxMainThreadDispatcher
        {
            /// <summary>
            /// Actions waiting for Run, in the order they were requested.
            /// </summary>
            private readonly Queue<Action> _queued = new Queue<Action>();
            /// <summary>
            /// True only while Run is draining the queue.
            /// </summary>
            private bool _running;

            /// <summary>
            /// While Run is busy, an action requested by a queued action runs at once instead of
            /// waiting behind the queue; otherwise it is queued. Either way it reports success.
            /// </summary>
            public bool RequestMainThreadAction(Action action)
            {
                if (_running)
                {
                    action();
                }
                else
                {
                    _queued.Enqueue(action);
                }

                return true;
            }

            /// <summary>
            /// Runs queued actions first in, first out until none are left; anything requested
            /// during the run executes inline, so the queue stays empty.
            /// </summary>
            public void Run()
            {
                _running = true;
                while (_queued.Count > 0)
                {
                    _queued.Dequeue()();
                }

                _running = false;
            }
        }

        [Fact]
        public void TwoListMessagesBeforeTheMainThreadRunsLeaveOneObservablePerItem()
        {
            // Registered as the container's dispatcher, so main-thread work from the presentation
            // waits in this queue.
            var mainThread = new QueuedMainThread();
            Mvx.RegisterSingleton<Cirrious.CrossCore.Core.IMvxMainThreadDispatcher>(mainThread);
            var almanacs = new Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Almanac();
            // Initialized so the presentation receives almanac list messages.
            almanacs.Initialize();
            IList<Almanac> list = new List<Almanac> { new Almanac { DomainEntity = new Domain.Almanac { Id = 1 } } };

            // Both messages carry the same one-item list and arrive before the main thread runs,
            // so their handling is queued twice.
            TestContainer.Messenger.Publish(new Fentavio.WelviTo.Fma.Mvx.Message.MessageBase<IList<Almanac>>(this, list));
            TestContainer.Messenger.Publish(new Fentavio.WelviTo.Fma.Mvx.Message.MessageBase<IList<Almanac>>(this, list));
            mainThread.Run();

            // After both queued handlers run, the one almanac must still have exactly one
            // observable, not one per message.
            Assert.Single(almanacs.Observables);
        }

        /// <summary>
        /// Ignores every navigation request, so back commands can run without a user interface.
        /// </summary>
        private class NoPresenter : Cirrious.MvvmCross.Views.IMvxViewPresenter
        {
            public void Show(Cirrious.MvvmCross.ViewModels.MvxViewModelRequest request)
            {
            }

            public void ChangePresentation(Cirrious.MvvmCross.ViewModels.MvxPresentationHint hint)
            {
            }
        }

        [Fact]
        public void ADetailViewKeepsItsSelectionUntilItsBackCommandRuns()
        {
            // Registered so the view models' navigation reaches the presenter that does nothing.
            Mvx.RegisterSingleton<Cirrious.MvvmCross.Views.IMvxViewPresenter>(new NoPresenter());
            var almanac = new Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Almanac { Id = 7 };
            var routeInformation = new Fentavio.WelviTo.Norvevex.Shared.Core.Observable.RouteInformation { Id = 8 };
            var almanacDetail = new Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels.AlmanacDetailViewModel { AlmanacObservable = almanac };
            var routeInformationDetail = new Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels.RouteInformationDetailViewModel { RouteInformationObservable = routeInformation };

            var friend = new Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend { Id = 9 };
            var participantFriendDetail = new Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels.FriendDetailViewModel { FriendObservable = friend };

            // Each command is fetched before the checks, so asking for it must not change the
            // selection.
            var almanacBack = almanacDetail.GoBackCommand;
            var routeInformationBack = routeInformationDetail.GoBackCommand;
            var participantFriendBack = participantFriendDetail.GoBackCommand;
            Assert.Same(almanac, almanacDetail.AlmanacObservable);
            Assert.Same(routeInformation, routeInformationDetail.RouteInformationObservable);
            Assert.Same(friend, participantFriendDetail.FriendObservable);

            // Running the back commands must replace each selection with another object.
            almanacBack.Execute(null);
            routeInformationBack.Execute(null);
            participantFriendBack.Execute(null);
            Assert.NotSame(almanac, almanacDetail.AlmanacObservable);
            Assert.NotSame(routeInformation, routeInformationDetail.RouteInformationObservable);
            Assert.NotSame(friend, participantFriendDetail.FriendObservable);

            // The follower app's friend detail is checked the same way with the same friend
            // object.
            var followerFriendDetail = new Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels.FriendDetailViewModel { FriendObservable = friend };
            var followerFriendBack = followerFriendDetail.GoBackCommand;
            Assert.Same(friend, followerFriendDetail.FriendObservable);
            followerFriendBack.Execute(null);
            Assert.NotSame(friend, followerFriendDetail.FriendObservable);
        }
    }
}
