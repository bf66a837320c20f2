/*
 * Copies every weather field, plus id and business, from one observable weather object onto
 * another of the same type through UpdateSource, so an existing instance can be refreshed in
 * place.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
    public class ObservableWeatherMapper : BaseObjectMapper<Observable.Weather, Observable.Weather>
    {
        /// <summary>
        /// The argument named destination is read and the one named source is written, the reverse
        /// of what the names suggest.
        /// </summary>
        public override void UpdateSource(Observable.Weather destination, Observable.Weather source)
        {
            Update(destination, source);
        }

        /// <summary>
        /// Copies nothing if either object is null.
        /// </summary>
        static void Update(Observable.Weather destination, Observable.Weather source)
        {
            if (source != null && destination != null)
            {
                source.Date = destination.Date;
                source.Degrees = destination.Degrees;
                // NorvevexDay is assigned as the same value, not mapped separately.
                source.NorvevexDay = destination.NorvevexDay;
                source.RainChance = destination.RainChance;
                source.Text = destination.Text;
                source.WeatherType = destination.WeatherType;
                source.Id = destination.Id;
                source.Business = destination.Business;
            }
        }
    }
}
