/*
 * Maps an avatar enum value to an Android drawable resource id for data binding, picking one of
 * three image sets by the converter parameter: "tiny", "medium", or no parameter for the medal
 * set. Convert starts from the Aniwalk_Normal drawable and replaces it only when the parameter
 * selects a set and that set's switch lists the value. ConvertBackToAvatar turns a medium-set id
 * back into the enum, so each id the medium branch produces reads back as the same avatar. The two
 * methods share no state and stay consistent only because their case lists pair up one to one.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
	/// <summary>
	/// Converter to convert avatar enumerator to the image id
	/// </summary>
	public class AvatarToImageConverter : MvxValueConverter<EAvatar, int>
    {
        /// <summary>
        /// Convert the enumerator into image id
        /// </summary>
        /// <param name="value">Avatar enumerator</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Avatar as image</returns>
        protected override int Convert(
            EAvatar value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Aniwalk_Normal is the result whenever nothing below matches: an avatar value not
            // listed in the chosen switch, or a parameter other than "tiny" or "medium".
            var image = Resource.Drawable.Aniwalk_Normal;

            // A null parameter picks the medal images in the else branch, so leaving the parameter
            // out of a binding is a size choice of its own and not an error.
            if (null != parameter)
            {
                // The parameter is matched through ToString() and is case-sensitive, so "Tiny"
                // falls back to the default image.
                if (parameter.ToString() == "tiny")
                {
                    // Casting an out-of-range integer to EAvatar does not throw. Such a value
                    // reaches this switch, matches no case and keeps the preset drawable.
                    switch (value)
                    {
                        // Each green or orange avatar maps to one drawable per size. A new EAvatar
                        // value must be added to all three switches and to ConvertBackToAvatar, or
                        // it silently shows the default image.
                        case EAvatar.Walk_Green_Normal_R_Bl:
                            // Example: a tiny binding of Walk_Green_Normal_R_Bl yields the
                            // GroenRandBlauw id. Passed to ConvertBackToAvatar, that id matches no
                            // case and comes back as Aniwalk_Normal, not the original avatar.
                            image = Resource.Drawable.GroenRandBlauw;
                            break;
                        // The green set has an _Or case where the orange set has _Gn. Each base
                        // colour therefore has eight suffixed cases plus one plain case.
                        case EAvatar.Walk_Green_Normal_R_Or:
                            image = Resource.Drawable.GroenRandOranje;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Pi:
                            image = Resource.Drawable.GroenRandRoze;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Pu:
                            image = Resource.Drawable.GroenRandPaars;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Re:
                            image = Resource.Drawable.GroenRandRood;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Tu:
                            image = Resource.Drawable.GroenRandTurquoise;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Wh:
                            image = Resource.Drawable.GroenRandWit;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Yw:
                            image = Resource.Drawable.GroenRandGeel;
                            break;
                        // The plain green value has its own drawable. It is not a fallback for
                        // suffixed green values that lack a case.
                        case EAvatar.Walk_Green_Normal_R:
                            image = Resource.Drawable.GroenRand;
                            break;

                        case EAvatar.Walk_Orange_Normal_R_Bl:
                            image = Resource.Drawable.OranjeRandBlauw;
                            break;
                        // This _Gn case stands in the orange block where the green block has _Or.
                        // With Aniwalk_Normal, each of the three switches in Convert lists 19
                        // cases.
                        case EAvatar.Walk_Orange_Normal_R_Gn:
                            image = Resource.Drawable.OranjeRandGroen;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Pi:
                            image = Resource.Drawable.OranjeRandRoze;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Pu:
                            image = Resource.Drawable.OranjeRandPaars;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Re:
                            image = Resource.Drawable.OranjeRandRood;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Tu:
                            image = Resource.Drawable.OranjeRandTurquoise;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Wh:
                            image = Resource.Drawable.OranjeRandWit;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Yw:
                            image = Resource.Drawable.OranjeRandGeel;
                            break;

                        // The plain orange value is kept apart from the suffixed orange cases but,
                        // like them, has a single tiny drawable.
                        case EAvatar.Walk_Orange_Normal_R:
                            image = Resource.Drawable.OranjeRand;
                            break;

                        // At tiny size the plain walker uses its own small drawable rather than
                        // the default one.
                        case EAvatar.Aniwalk_Normal:
                            image = Resource.Drawable.Aniwalk_Normal_Small;
                            // Aniwalk_Normal_Small is returned only from this branch.
                            // ConvertBackToAvatar has no case for it, so it reads back as the
                            // default Aniwalk_Normal.
                            break;
                    }
                }
                else if (parameter.ToString() == "medium")
                {
                    // The medium drawables are the only set that ConvertBackToAvatar recognises,
                    // so this switch and that method have to stay in step.
                    switch (value)
                    {
                        // Example: Walk_Orange_Normal_R_Gn becomes OranjeRandGroenRand in this
                        // switch, and ConvertBackToAvatar given that id returns
                        // Walk_Orange_Normal_R_Gn again. Every medium case round-trips this way.
                        case EAvatar.Walk_Green_Normal_R_Bl:
                            image = Resource.Drawable.GroenRandBlauwRand;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Or:
                            image = Resource.Drawable.GroenRandOranjeRand;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Pi:
                            image = Resource.Drawable.GroenRandRozeRand;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Pu:
                            image = Resource.Drawable.GroenRandPaarsRand;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Re:
                            image = Resource.Drawable.GroenRandRoodRand;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Tu:
                            image = Resource.Drawable.GroenRandTurquoiseRand;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Wh:
                            image = Resource.Drawable.GroenRandWitRand;
                            break;
                        case EAvatar.Walk_Green_Normal_R_Yw:
                            image = Resource.Drawable.GroenRandGeelRand;
                            break;
                        // GroenRandRand is the medium id for the plain green value.
                        // ConvertBackToAvatar maps it to Walk_Green_Normal_R, the last case before
                        // its orange block.
                        case EAvatar.Walk_Green_Normal_R:
                            image = Resource.Drawable.GroenRandRand;
                            break;

                        case EAvatar.Walk_Orange_Normal_R_Bl:
                            image = Resource.Drawable.OranjeRandBlauwRand;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Gn:
                            image = Resource.Drawable.OranjeRandGroenRand;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Pi:
                            image = Resource.Drawable.OranjeRandRozeRand;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Pu:
                            image = Resource.Drawable.OranjeRandPaarsRand;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Re:
                            image = Resource.Drawable.OranjeRandRoodRand;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Tu:
                            image = Resource.Drawable.OranjeRandTurquoiseRand;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Wh:
                            image = Resource.Drawable.OranjeRandWitRand;
                            break;
                        case EAvatar.Walk_Orange_Normal_R_Yw:
                            image = Resource.Drawable.OranjeRandGeelRand;
                            break;

                        // OranjeRandRand is reversed by its own case in ConvertBackToAvatar.
                        // Renaming or replacing this drawable means changing both places.
                        case EAvatar.Walk_Orange_Normal_R:
                            image = Resource.Drawable.OranjeRandRand;
                            break;

                        // At medium size this returns the same drawable as the default, so
                        // ConvertBackToAvatar maps it back to Aniwalk_Normal.
                        case EAvatar.Aniwalk_Normal:
                            image = Resource.Drawable.Aniwalk_Normal;
                            break;
                    }
                }
            }
            else
            {
                // Note that the orange-bordered and plain walker cases below do not follow the
                // Medal naming pattern the other cases use.
                switch (value)
                {
                    // Without a parameter the image comes from the medal set. Example:
                    // Walk_Green_Normal_R_Bl gives MedalGroenRandBlauwRand, and that id passed
                    // back to ConvertBackToAvatar yields Aniwalk_Normal.
                    case EAvatar.Walk_Green_Normal_R_Bl:
                        image = Resource.Drawable.MedalGroenRandBlauwRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R_Or:
                        image = Resource.Drawable.MedalGroenRandOranjeRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R_Pi:
                        image = Resource.Drawable.MedalGroenRandRozeRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R_Pu:
                        image = Resource.Drawable.MedalGroenRandPaarsRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R_Re:
                        image = Resource.Drawable.MedalGroenRandRoodRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R_Tu:
                        image = Resource.Drawable.MedalGroenRandTurquoiseRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R_Wh:
                        image = Resource.Drawable.MedalGroenRandWitRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R_Yw:
                        image = Resource.Drawable.MedalGroenRandGeelRand;
                        break;
                    case EAvatar.Walk_Green_Normal_R:
                        image = Resource.Drawable.MedalGroenRandRand;
                        break;

                    // The orange medal block pairs with the green one case for case, again with
                    // _Gn in place of _Or.
                    case EAvatar.Walk_Orange_Normal_R_Bl:
                        image = Resource.Drawable.MedalOranjeRandBlauwRand;
                        break;
                    case EAvatar.Walk_Orange_Normal_R_Gn:
                        image = Resource.Drawable.MedalOranjeRandGroenRand;
                        break;
                    case EAvatar.Walk_Orange_Normal_R_Pi:
                        image = Resource.Drawable.MedalOranjeRandRozeRand;
                        break;
                    case EAvatar.Walk_Orange_Normal_R_Pu:
                        image = Resource.Drawable.MedalOranjeRandPaarsRand;
                        break;
                    case EAvatar.Walk_Orange_Normal_R_Re:
                        image = Resource.Drawable.MedalOranjeRandRoodRand;
                        break;
                    case EAvatar.Walk_Orange_Normal_R_Tu:
                        image = Resource.Drawable.MedalOranjeRandTurquoiseRand;
                        break;
                    case EAvatar.Walk_Orange_Normal_R_Wh:
                        image = Resource.Drawable.MedalOranjeRandWitRand;
                        break;
                    case EAvatar.Walk_Orange_Normal_R_Yw:
                        image = Resource.Drawable.MedalOranjeRandGeelRand;
                        break;

                    case EAvatar.Walk_Orange_Normal_R:
                        image = Resource.Drawable.medal_orange_rand;
                        break;

                    // For the plain walker, no parameter gives aniwalk_normal_rand, "tiny" gives
                    // Aniwalk_Normal_Small, and both "medium" and any unrecognised string give
                    // Aniwalk_Normal.
                    case EAvatar.Aniwalk_Normal:
                        image = Resource.Drawable.aniwalk_normal_rand;
                        break;
                }
            }
            
            // Convert throws on no value and on no parameter. The worst case is the fallback id.
            // Example: parameter "large" with Walk_Green_Normal_R_Re skips both inner branches, so
            // Aniwalk_Normal is returned.
            return image;
        }

        /// <summary>
        /// This reverses only the "medium" mapping. Tiny or medal drawable ids, and unknown ids,
        /// all come back as Aniwalk_Normal. It is a public helper, not the converter's ConvertBack,
        /// so bindings do not call it.
        /// </summary>
        public EAvatar ConvertBackToAvatar(int value)
        {
            // The default is also the result for the Aniwalk_Normal drawable itself. A caller
            // therefore cannot tell an unrecognised id from the plain walker by the returned
            // value.
            var avatar = EAvatar.Aniwalk_Normal;
                    // Only ids from the medium switch in Convert have cases here: 19 in all, nine
                    // green, nine orange and the plain walker.
                    switch (value)
                    {
                        // Case labels can be Resource.Drawable fields because the generated
                        // resource ids are const ints.
                        case Resource.Drawable.GroenRandBlauwRand:
                            // Each case is the inverse of one medium case in Convert. If a medium
                            // drawable is added without a matching case here, that avatar reads
                            // back as Aniwalk_Normal.
                            avatar = EAvatar.Walk_Green_Normal_R_Bl;
                            break;
                        case Resource.Drawable.GroenRandOranjeRand:
                            avatar = EAvatar.Walk_Green_Normal_R_Or;
                            break;
                        case Resource.Drawable.GroenRandRozeRand:
                            avatar = EAvatar.Walk_Green_Normal_R_Pi;
                            break;
                        case Resource.Drawable.GroenRandPaarsRand:
                            avatar = EAvatar.Walk_Green_Normal_R_Pu;
                            break;
                        case Resource.Drawable.GroenRandRoodRand:
                            avatar = EAvatar.Walk_Green_Normal_R_Re;
                            break;
                        case Resource.Drawable.GroenRandTurquoiseRand:
                            avatar = EAvatar.Walk_Green_Normal_R_Tu;
                            break;
                        case Resource.Drawable.GroenRandWitRand:
                            avatar = EAvatar.Walk_Green_Normal_R_Wh;
                            break;
                        case Resource.Drawable.GroenRandGeelRand:
                            avatar = EAvatar.Walk_Green_Normal_R_Yw;
                            break;
                        // GroenRandRand reverses to the plain green value. Without this case the
                        // plain green avatar would read back as Aniwalk_Normal.
                        case Resource.Drawable.GroenRandRand:
                            avatar = EAvatar.Walk_Green_Normal_R;
                            break;

                        // The orange block keeps the same order as the medium switch in Convert,
                        // so pairs can be checked side by side.
                        case Resource.Drawable.OranjeRandBlauwRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Bl;
                            break;
                        case Resource.Drawable.OranjeRandGroenRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Gn;
                            break;
                        case Resource.Drawable.OranjeRandRozeRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Pi;
                            break;
                        case Resource.Drawable.OranjeRandPaarsRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Pu;
                            break;
                        case Resource.Drawable.OranjeRandRoodRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Re;
                            break;
                        case Resource.Drawable.OranjeRandTurquoiseRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Tu;
                            break;
                        case Resource.Drawable.OranjeRandWitRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Wh;
                            break;
                        case Resource.Drawable.OranjeRandGeelRand:
                            avatar = EAvatar.Walk_Orange_Normal_R_Yw;
                            break;

                        // OranjeRandRand, the medium id of the plain orange value, reverses here.
                        case Resource.Drawable.OranjeRandRand:
                            avatar = EAvatar.Walk_Orange_Normal_R;
                            break;

                        // The plain walker's medium id is the same as the fallback id in Convert.
                        // So this case also receives the result of any unrecognised parameter and
                        // answers Aniwalk_Normal.
                        case Resource.Drawable.Aniwalk_Normal:
                            avatar = EAvatar.Aniwalk_Normal;
                            break;
                    }
            // Any id that matches no case, such as 0 or a tiny or medal drawable, returns
            // Aniwalk_Normal without throwing.
            return avatar;
        }
	}
}
