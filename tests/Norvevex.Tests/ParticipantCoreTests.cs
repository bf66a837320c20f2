/*
 * Checks that the participant app's history overview ranks its histories by the values of their
 * times of day, durations and speeds. The test resets the container, registers the mappers, the
 * history service and local storage, and initializes the history presentation. It then stores two
 * histories through the business layer and only after that builds the view model it reads.
 */
namespace Norvevex.Tests
{
    using System;
    using Cirrious.CrossCore;
    using Fentavio.WelviTo.Fma.Mvx.Services;
    using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
    using Fentavio.WelviTo.Norvevex.Participant.Core.Services;
    using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
    using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
    using Xunit;
    using Domain = Fentavio.WelviTo.Norvevex.Shared.Core.Domain;

    public class ParticipantCoreTests
    {
        [Fact]
        public async System.Threading.Tasks.Task TheHistorySummaryComparesTimesOfDayDurationsAndSpeedsByValue()
        {
            TestContainer.Reset();
            Fentavio.WelviTo.Norvevex.Participant.Core.Mappers.MapperBindings.RegisterBindings();
            Mvx.RegisterSingleton<IHistoryService>(new HistoryService());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Domain.History>>(new LocalObjectStorageService<Domain.History>());
            Fentavio.WelviTo.Norvevex.Participant.Core.Presentation.History.Instance.Initialize();
            // As text, "10:20" sorts before "8:05" and "9.5" sorts after "10.2". The expected
            // fastest 8:05 and highest 10.2 therefore only come out when values are compared. By
            // time of day, the earliest start is the second day's 07:00 and the earliest finish is
            // its 16:30.
            await Fentavio.WelviTo.Norvevex.Participant.Core.Business.History.Store(new[]
            {
                new Domain.History { Id = 1, StarTime = new DateTime(2026, 7, 14, 9, 0, 0), FinishTime = new DateTime(2026, 7, 14, 17, 5, 0), TimeWalked = "8:05", AverageSpeed = "9.5" },
                new Domain.History { Id = 2, StarTime = new DateTime(2026, 7, 15, 7, 0, 0), FinishTime = new DateTime(2026, 7, 15, 16, 30, 0), TimeWalked = "10:20", AverageSpeed = "10.2" }
            });

            var viewModel = new HistoryOverviewViewModel();

            Assert.Equal(("07:00", "16:30", "8:05", "10.2"), (viewModel.EarliestStartTimeAsTimeString, viewModel.EarliestFinishTimeAsTimeString, viewModel.FastestTimeWalked, viewModel.HighestAverageSpeed));
            Assert.Equal("1/2", viewModel.HistoryCountAsString);
        }
    }
}
