/*
 * Maps a day value to a drawable resource id for binding. The first two days show the same apple
 * icon, days three and four get green and red variants, and the last two share a run icon.
 */
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using System;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// Takes an ENorvevexDay and returns a drawable resource id.
    /// </summary>
    public class RouteTypeToRouteImageConverter : MvxValueConverter<ENorvevexDay, int>
    {
        protected override int Convert(ENorvevexDay value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The default is the same image as Day1 and Day2, so any value outside Day1 to Day6
            // also shows the plain apple icon.
            var image = Resource.Drawable.apple_icon;

            switch (value)
            {
                case ENorvevexDay.Day1:
                    image = Resource.Drawable.apple_icon;
                    break;
                case ENorvevexDay.Day2:
                    image = Resource.Drawable.apple_icon;
                    break;
                case ENorvevexDay.Day3:
                    image = Resource.Drawable.apple_icon_green;
                    break;
                case ENorvevexDay.Day4:
                    image = Resource.Drawable.apple_icon_red;
                    break;
                case ENorvevexDay.Day5:
                    image = Resource.Drawable.run_icon;
                    break;
                case ENorvevexDay.Day6:
                    image = Resource.Drawable.run_icon;
                    break;
            }
            
            return image;
        }   
    }
}
