/*
 * A weather entry for one event day: its type, temperature in degrees, date, text, rain chance and
 * status.
 */
using Fentavio.WelviTo.FfeDomain.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Newtonsoft.Json;
using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class Weather : ObjectBase
    {
        #region ctor

        public Weather()
        {
        }

        #endregion

        #region properties

        public EWeatherType WeatherType { get; set; }

        /// <summary>
        /// Links the entry to an event day through the enum, while Date separately holds an actual
        /// DateTime.
        /// </summary>
        public ENorvevexDay NorvevexDay { get; set; }

        public Double Degrees { get; set; }

        public DateTime Date { get; set; }

        public string Text { get; set; }

        public int RainChance { get; set; }

        public EStatus Status { get; set; }

        #endregion
    }
}
