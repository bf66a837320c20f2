/*
 * Caches per-day weather entries and picks the one for the current event day. Days outside the
 * forecast range are clamped to the nearest forecast day. GetTodaysWeatherAsync publishes that
 * entry when the cache has data, and otherwise reloads from local storage.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class Weather : BaseListBusiness<Weather, Domain.Weather, IWeatherService>
    {
        public Weather() : base()
        {

        }

        public static Weather GetTodaysWeather()
        {
            var currentDay = Presentation.NorvevexDay.Instance.CurrentNorvevexDayType;
            // Day0 maps to Day1 and Day5 maps to Day4, so the days before and after the event show
            // the nearest forecast.
            if (currentDay == Domain.Enums.ENorvevexDay.Day0) {
                currentDay = Domain.Enums.ENorvevexDay.Day1;
            }
            else if (currentDay == Domain.Enums.ENorvevexDay.Day5) {
                currentDay = Domain.Enums.ENorvevexDay.Day4;
            }

            // Returns the first entry for that day, or null if none is cached.
            return Storage.GetAllObjects().FirstOrDefault(x => x.DomainEntity.NorvevexDay == currentDay);
        }

        public static async Task GetTodaysWeatherAsync() {
            if (Storage.GetAllObjects().Any()) {
                // When no entry matches the day, null is passed into the message.
                Messenger.Publish(new MessageBase<Weather>(GetTodaysWeather(), GetTodaysWeather()));
            }
            else {
                await RefreshFromStorageAsync();
            }
        }

        public static async Task ResetAfterLanguageChange()
        {
            // Clearing before persisting saves the emptied cache.
            Storage.Storage.Clear();
            await PersistLocalAsync().ConfigureAwait(false);
        }
    }
}
