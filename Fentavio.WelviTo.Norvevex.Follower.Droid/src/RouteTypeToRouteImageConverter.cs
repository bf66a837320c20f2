/*
 * Maps an ENorvevexDay value to the Android drawable resource id of a route image for an MvvmCross
 * binding. Several days share one image, and any value not listed falls back to the same image as
 * Day0.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Cirrious.CrossCore.Converters;
using System;
using System.Globalization;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    public class RouteTypeToRouteImageConverter : MvxValueConverter<ENorvevexDay, int>
    {
        protected override int Convert(ENorvevexDay value, Type targetType, object parameter, CultureInfo culture)
        {
            int validRidImg = Resource.Drawable.delivery_route_monday;
            switch (value)
            {
                // Day0 and Day1 both resolve to the monday image, so a view bound to either value
                // shows the same route picture.
                case ENorvevexDay.Day0:
                    validRidImg = Resource.Drawable.delivery_route_monday;
                    break;
                case ENorvevexDay.Day1:
                    validRidImg = Resource.Drawable.delivery_route_monday;
                    break;
                case ENorvevexDay.Day2:
                    validRidImg = Resource.Drawable.delivery_route_wendnesday;
                    break;
                case ENorvevexDay.Day3:
                    validRidImg = Resource.Drawable.delivery_route_thursday;
                    break;
                // Day4 and Day5 both share the friday image.
                case ENorvevexDay.Day4:
                    validRidImg = Resource.Drawable.delivery_route_friday;
                    break;
                case ENorvevexDay.Day5:
                    validRidImg = Resource.Drawable.delivery_route_friday;
                    break;
                // Any value other than Day0 to Day5 ends here and gets the monday image, the same
                // id as the initial assignment above.
                default:
                    validRidImg = Resource.Drawable.delivery_route_monday;
                    break;
            }
            return validRidImg;
        }
    }
}
