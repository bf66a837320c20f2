using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Cirrious.CrossCore.Converters;
using System;
using System.Globalization;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// Maps a route weekday to an Android drawable resource id for display in bound route lists.
    /// </summary>
    public class RouteTypeToRouteImageConverter : MvxValueConverter<ENorvevexDay, int>
    {
        protected override int Convert(ENorvevexDay value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting value is overwritten in every branch because the switch has a default, so
            // the result is never left unset.
            int validRidImg = Resource.Drawable.delivery_route_monday;
            switch (value)
            {
                case ENorvevexDay.Monday:
                    validRidImg = Resource.Drawable.delivery_route_monday;
                    break;
                case ENorvevexDay.Tuesday:
                    validRidImg = Resource.Drawable.delivery_route_monday;
                    break;
                case ENorvevexDay.Wednesday:
                    validRidImg = Resource.Drawable.delivery_route_wendnesday;
                    break;
                case ENorvevexDay.Thursday:
                    validRidImg = Resource.Drawable.delivery_route_thursday;
                    break;
                case ENorvevexDay.Friday:
                    validRidImg = Resource.Drawable.delivery_route_friday;
                    break;
                case ENorvevexDay.Saturday:
                    validRidImg = Resource.Drawable.delivery_route_friday;
                    break;
                // Covers every weekday not listed above and any value outside the enum's named
                // members.
                default:
                    validRidImg = Resource.Drawable.delivery_route_monday;
                    break;
            }
            return validRidImg;
        }
    }
}
