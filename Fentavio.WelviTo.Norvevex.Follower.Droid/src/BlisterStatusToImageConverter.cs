/*
 * Maps an EBlisterStatus to the Android drawable resource id that an MvvmCross binding shows. Each
 * of the four listed statuses gets its own image, and any other value gets a fallback image.
 */
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using System;
using System.Globalization;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    public class BlisterStatusToImageConverter : MvxValueConverter<EBlisterStatus, int>
    {
        protected override int Convert(EBlisterStatus value, Type targetType, object parameter, CultureInfo culture)
        {
            // This fallback is kept when the switch below matches none of its four cases, so every
            // status value still yields a drawable id the view can show.
            int validRidImg = Resource.Drawable.delivery_unknown_add_blister_default;
            switch (value)
            {
                case EBlisterStatus.INITIAL:
                    validRidImg = Resource.Drawable.delivery_new;
                    break;
                case EBlisterStatus.PARTIAL:
                    validRidImg = Resource.Drawable.delivery_partial;
                    break;
                case EBlisterStatus.ARRIVED:
                    validRidImg = Resource.Drawable.delivery_arrived;
                    break;
                case EBlisterStatus.REFUSED:
                    validRidImg = Resource.Drawable.delivery_refused_notdelivered;
                    break;
            }
            return validRidImg;
        }
    }
}
