using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Comparers;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Comparers
{
    public class WeatherComparer : BaseComparer<Weather>
    {
        /// <summary>
        /// Orders the forecasts by event day, the first day first.
        /// </summary>
        public override int Compare(Weather x, Weather y)
        {
            return x.NorvevexDay.CompareTo(y.NorvevexDay);
        }
    }
}
