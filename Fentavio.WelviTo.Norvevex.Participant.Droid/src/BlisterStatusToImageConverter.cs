/*
 * Turns a blister status into an Android drawable resource id for data binding, with one icon per
 * status and the blister pack image as the fallback.
 */
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using System;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    public class BlisterStatusToImageConverter : MvxValueConverter<EBlisterStatus, int>
    {
        protected override int Convert(EBlisterStatus value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is the fallback for any status value the switch does not list, such as an
            // unnamed enum value.
            var image = Resource.Drawable.blister_pack;

            switch (value)
            {
                case EBlisterStatus.Collected:
                    image = Resource.Drawable.icon_medicine_ready;
                    break;
                case EBlisterStatus.Missing:
                    image = Resource.Drawable.icon_medicine_missing;
                    break;
                case EBlisterStatus.NotCollected:
                    image = Resource.Drawable.icon_medicine;
                    break;
                // Unknown uses the same plain medicine icon as NotCollected, so the two look
                // identical on screen.
                case EBlisterStatus.Unknown:
                    image = Resource.Drawable.icon_medicine;
                    break;
            }
            
            return image;
        }   
    }
}
