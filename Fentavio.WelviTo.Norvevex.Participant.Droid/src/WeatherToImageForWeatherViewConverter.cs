/*
 * Converts a weather type into a drawable resource id from the icon_weather set. Each of the ten
 * listed types maps to a distinct icon numbered 01 to 10, and any other value returns the blister
 * pack drawable.
 */
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using System;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    public class WeatherToImageForWeatherViewConverter : MvxValueConverter<EWeatherType, int>
    {
        protected override int Convert(EWeatherType value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any weather value that the switch does not match gets this non-weather image.
            var image = Resource.Drawable.blister_pack;

            switch (value)
            {
                // Numbers do not follow the enum order. For example, Sunny is 08, Snow is 07 and
                // Rain is 09, so check each pair when editing.
                case EWeatherType.Sunny:
                    image = Resource.Drawable.icon_weather_08;
                    break;
                case EWeatherType.Clouds:
                    image = Resource.Drawable.icon_weather_01;
                    break;
                case EWeatherType.Showers:
                    // Showers, Fog, Haze, Mist and Cloudy take 02 to 06 in case order.
                    image = Resource.Drawable.icon_weather_02;
                    break;
                case EWeatherType.Fog:
                    image = Resource.Drawable.icon_weather_03;
                    break;
                case EWeatherType.Haze:
                    image = Resource.Drawable.icon_weather_04;
                    break;
                case EWeatherType.Mist:
                    image = Resource.Drawable.icon_weather_05;
                    break;
                case EWeatherType.Cloudy:
                    image = Resource.Drawable.icon_weather_06;
                    break;
                // Clouds, Rain and Thunder keep the same numbers here (01, 09 and 10) as in the
                // weather0x set; the other seven types are numbered differently there.
                case EWeatherType.Rain:
                    image = Resource.Drawable.icon_weather_09;
                    break;
                case EWeatherType.Snow:
                    image = Resource.Drawable.icon_weather_07;
                    break;
                case EWeatherType.Thunder:
                    image = Resource.Drawable.icon_weather_10;
                    break;
            }
            
            return image;
        }   
    }
}
