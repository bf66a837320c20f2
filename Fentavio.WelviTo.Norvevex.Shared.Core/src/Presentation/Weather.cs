/*
 * Loads forecasts and, after each successful load, copies the forecast for the current event day
 * into TodaysWeatherObservable. The current day is read from the NorvevexDay presentation, so it
 * is only as fresh as that presentation's last update.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Comparers;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Message;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Presentation
{
    public class Weather : BaseSortedPresentation<Weather, WeatherComparer, Business.Weather, Domain.Weather, Observable.Weather>
    {
        private Observable.Weather _todaysWeatherObservable = new Observable.Weather();

        public Weather() {}

        protected override void SuccessAsyncHandler(IList<Business.Weather> businesses)
        {
            base.SuccessAsyncHandler(businesses);

            Cde.Wait();

            var currentDay = NorvevexDay.Instance.CurrentNorvevexDayType;

            // Days outside the forecast range are clamped. Day0, before the event, shows Day1's
            // forecast, and Day5 shows Day4's; every other day maps to itself.
            switch (currentDay)
            {
                case Domain.Enums.ENorvevexDay.Day0:       currentDay = Domain.Enums.ENorvevexDay.Day1; break;
                case Domain.Enums.ENorvevexDay.Day5:       currentDay = Domain.Enums.ENorvevexDay.Day4; break;
                default: break;
            }

            if (Observables.Any())
            {
                // A forecast for the chosen day must exist, or First throws. The values go into
                // the same TodaysWeatherObservable object, so its setter is not called.
                Mvx.Resolve<IObjectMapper<Observable.Weather, Observable.Weather>>()
                    .UpdateSource(Observables.First(x => x.NorvevexDay == currentDay), TodaysWeatherObservable);
            }
        }

        public Observable.Weather TodaysWeatherObservable
        {
            get { return _todaysWeatherObservable; }
            set { SetProperty(ref _todaysWeatherObservable, value); }
        }
    }
}
