/*
 * Maps a route type to the drawable resource id shown for it in bound views. Each numbered route
 * gets a coloured day-type image, and continuous walking gets the plain one.
 */
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using System;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    public class RouteToImageConverter : MvxValueConverter<ERouteType, int>
    {
        protected override int Convert(ERouteType value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This value is returned unchanged for any route type the switch does not match.
            var image = Resource.Drawable.blister_pack;

            switch (value)
            {
                case ERouteType.Route1:
                    image = Resource.Drawable.daytypeblue;
                    break;
                case ERouteType.Route2:
                    image = Resource.Drawable.daytypegreen;
                    break;
                case ERouteType.Route3:
                    image = Resource.Drawable.daytypered;
                    break;
                case ERouteType.ContinuousWalking:
                    image = Resource.Drawable.daytype;
                    break;
            }
            
            return image;
        }   
    }
}
