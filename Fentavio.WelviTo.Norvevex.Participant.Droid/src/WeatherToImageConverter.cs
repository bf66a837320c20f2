/*
 * Converts a weather type into a drawable resource id from the weather0x icon set for data
 * binding. Each of the ten listed types gets its own icon, and any value not listed falls back to
 * the blister pack image.
 */
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using System;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// Icon set for weather types. WeatherToImageForWeatherViewConverter maps the same types to a
    /// second set with different numbering. For example, Sunny gives weather03 here but
    /// icon_weather_08 there.
    /// </summary>
    public class WeatherToImageConverter : MvxValueConverter<EWeatherType, int>
    {
        protected override int Convert(EWeatherType value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This fallback is used for enum values outside the ten cases and is not a weather
            // icon.
            var image = Resource.Drawable.blister_pack;

            // The number in each drawable name does not follow the case order; for example, Clouds
            // maps to weather01 and Haze maps to weather08. Check each pair when adding or moving
            // a case.
            switch (value)
            {
                case EWeatherType.Sunny:
                    image = Resource.Drawable.weather03;
                    break;
                case EWeatherType.Clouds:
                    image = Resource.Drawable.weather01;
                    break;
                case EWeatherType.Showers:
                    image = Resource.Drawable.weather04;
                    break;
                case EWeatherType.Fog:
                    image = Resource.Drawable.weather05;
                    break;
                case EWeatherType.Haze:
                    image = Resource.Drawable.weather08;
                    break;
                case EWeatherType.Mist:
                    image = Resource.Drawable.weather07;
                    break;
                case EWeatherType.Cloudy:
                    image = Resource.Drawable.weather02;
                    break;
                case EWeatherType.Rain:
                    // Rain uses number 09 both here and in the icon_weather set.
                    image = Resource.Drawable.weather09;
                    break;
                case EWeatherType.Snow:
                    image = Resource.Drawable.weather06;
                    break;
                case EWeatherType.Thunder:
                    image = Resource.Drawable.weather10;
                    break;
            }
            
            return image;
        }   
    }
}
