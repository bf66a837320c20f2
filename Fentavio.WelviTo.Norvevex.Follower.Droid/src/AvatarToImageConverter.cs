/*
 * Maps an EAvatar value to an Android drawable resource id for data binding, and chooses one of
 * three image sets by the converter parameter: a null parameter picks the T-suffixed set, "tiny"
 * picks the _tiny set and "medium" picks the set named like the enum members. ConvertBackToAvatar
 * does the reverse lookup, but only for ids of the medium set. Both directions fall back to Army
 * when nothing matches. An unknown size, an unlisted avatar or a foreign id therefore gives the
 * Army image or value instead of an error.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    /// <summary>
    /// Typed MvvmCross converter: the generic base turns the binding's object-level call into a
    /// call on Convert with an EAvatar, and passes the int drawable id it returns back to the
    /// binding.
    /// </summary>
    public class AvatarToImageConverter : MvxValueConverter<EAvatar, int>
    {
        /// <summary>
        /// The parameter is tested through ToString with exact, case-sensitive comparison. Any
        /// object whose text is "tiny" or "medium" selects that set, but "Tiny", " tiny" or "small"
        /// match neither branch and leave the default untouched.
        /// </summary>
        protected override int Convert(EAvatar value, Type targetType, object parameter, CultureInfo culture)
        {
            // Fallback for every path that assigns nothing: an unrecognised parameter, or an enum
            // value with no case below. It is the medium Army id even when the tiny or T set was
            // asked for, so a tiny slot can receive the larger image.
            int result = Resource.Drawable.Army;
            // A null parameter goes to the else branch and the T set; a non-null parameter must
            // spell out a size to get anything other than the fallback.
            if (parameter != null)
            {
                    // Tiny set: each id adds _tiny and puts underscores between words, so these
                    // names do not follow the enum spelling the way the other two sets do.
                    if (parameter.ToString() == "tiny")
                    {
                        // All three switches list the same enum members in the same order. A new
                        // avatar needs a case in each of them and in ConvertBackToAvatar, or it
                        // quietly shows the Army fallback in whichever set lacks it.
                        switch (value)
                        {
                            case EAvatar.Army:
                                // Example: Convert(EAvatar.Army, parameter "tiny") returns
                                // Resource.Drawable.Army_tiny, while parameter "small" skips both
                                // size branches and returns Resource.Drawable.Army.
                                result = Resource.Drawable.Army_tiny;
                                break;
                            case EAvatar.Astronaut:
                                result = Resource.Drawable.Astronaut_tiny;
                                break;
                            case EAvatar.Boy:
                                result = Resource.Drawable.Boy_tiny;
                                break;
                            case EAvatar.FighterJetPilot:
                                // Multi-word members gain underscores here: FighterJetPilot maps
                                // to Fighter_Jet_Pilot_tiny, not FighterJetPilot_tiny.
                                result = Resource.Drawable.Fighter_Jet_Pilot_tiny;
                                break;
                            case EAvatar.Fireman:
                                result = Resource.Drawable.Fireman_tiny;
                                break;
                            case EAvatar.Girl:
                                result = Resource.Drawable.Girl_tiny;
                                break;
                            case EAvatar.Lady:
                                result = Resource.Drawable.Lady_tiny;
                                break;
                            case EAvatar.Lifeguard:
                                result = Resource.Drawable.Lifeguard_tiny;
                                break;
                            case EAvatar.Mailman:
                                result = Resource.Drawable.Mailman_tiny;
                                break;
                            case EAvatar.ManInRedTShirt:
                                // The resource keeps the spelling Tshirt with a lowercase s,
                                // unlike the enum member ManInRedTShirt, so it can't be derived
                                // from the enum name by rule.
                                result = Resource.Drawable.Man_in_Red_Tshirt_tiny;
                                break;
                            case EAvatar.ManInSuit:
                                result = Resource.Drawable.Man_in_Suit_tiny;
                                break;
                            case EAvatar.MiningHelmet:
                                result = Resource.Drawable.Mining_Helmet_tiny;
                                break;
                            case EAvatar.Nurse:
                                result = Resource.Drawable.Nurse_tiny;
                                break;
                            case EAvatar.Pirate:
                                result = Resource.Drawable.Pirate_tiny;
                                break;
                            case EAvatar.Policeman:
                                result = Resource.Drawable.Policeman_tiny;
                                break;
                            case EAvatar.RetroIce:
                                result = Resource.Drawable.Retro_Ice_tiny;
                                break;
                            case EAvatar.Robot:
                                result = Resource.Drawable.Robot_tiny;
                                break;
                            case EAvatar.Sailor:
                                result = Resource.Drawable.Sailor_tiny;
                                break;
                            case EAvatar.SheriffWithHat:
                                result = Resource.Drawable.Sheriff_With_Hat_tiny;
                                break;
                            case EAvatar.ShoppingLady:
                                result = Resource.Drawable.Shopping_Lady_tiny;
                                break;
                            case EAvatar.Spaceman:
                                result = Resource.Drawable.Spaceman_tiny;
                                break;
                            case EAvatar.Steampunk:
                                result = Resource.Drawable.Steampunk_tiny;
                                break;
                            case EAvatar.Summertime:
                                result = Resource.Drawable.Summertime_tiny;
                                break;
                            case EAvatar.SurferWithHat:
                                result = Resource.Drawable.Surfer_With_Hat_tiny;
                                break;
                            case EAvatar.Worker:
                                result = Resource.Drawable.Worker_tiny;
                                break;
                            case EAvatar.Zebra:
                                result = Resource.Drawable.Zebra_tiny;
                                break;
                        }
                    }
                    else if (parameter.ToString() == "medium")
                    {
                        // Medium set: the ids carry exactly the enum member names. They are the
                        // only ids ConvertBackToAvatar turns back into a matching avatar.
                        switch (value)
                        {
                            case EAvatar.Army:
                                // This case returns the same id as the default, so for Army a
                                // missing case would not change the result.
                                result = Resource.Drawable.Army;
                                break;
                            case EAvatar.Astronaut:
                                result = Resource.Drawable.Astronaut;
                                break;
                            case EAvatar.Boy:
                                result = Resource.Drawable.Boy;
                                break;
                            case EAvatar.FighterJetPilot:
                                // Unlike the tiny set, medium ids drop the underscores:
                                // FighterJetPilot maps to Resource.Drawable.FighterJetPilot.
                                result = Resource.Drawable.FighterJetPilot;
                                break;
                            case EAvatar.Fireman:
                                result = Resource.Drawable.Fireman;
                                break;
                            case EAvatar.Girl:
                                result = Resource.Drawable.Girl;
                                break;
                            case EAvatar.Lady:
                                result = Resource.Drawable.Lady;
                                break;
                            case EAvatar.Lifeguard:
                                result = Resource.Drawable.Lifeguard;
                                break;
                            case EAvatar.Mailman:
                                result = Resource.Drawable.Mailman;
                                break;
                            case EAvatar.ManInRedTShirt:
                                result = Resource.Drawable.ManInRedTShirt;
                                break;
                            case EAvatar.ManInSuit:
                                result = Resource.Drawable.ManInSuit;
                                break;
                            case EAvatar.MiningHelmet:
                                result = Resource.Drawable.MiningHelmet;
                                break;
                            case EAvatar.Nurse:
                                result = Resource.Drawable.Nurse;
                                break;
                            case EAvatar.Pirate:
                                result = Resource.Drawable.Pirate;
                                break;
                            case EAvatar.Policeman:
                                result = Resource.Drawable.Policeman;
                                break;
                            case EAvatar.RetroIce:
                                result = Resource.Drawable.RetroIce;
                                break;
                            case EAvatar.Robot:
                                result = Resource.Drawable.Robot;
                                break;
                            case EAvatar.Sailor:
                                result = Resource.Drawable.Sailor;
                                break;
                            case EAvatar.SheriffWithHat:
                                result = Resource.Drawable.SheriffWithHat;
                                break;
                            case EAvatar.ShoppingLady:
                                result = Resource.Drawable.ShoppingLady;
                                break;
                            case EAvatar.Spaceman:
                                result = Resource.Drawable.Spaceman;
                                break;
                            case EAvatar.Steampunk:
                                result = Resource.Drawable.Steampunk;
                                break;
                            case EAvatar.Summertime:
                                result = Resource.Drawable.Summertime;
                                break;
                            case EAvatar.SurferWithHat:
                                result = Resource.Drawable.SurferWithHat;
                                break;
                            case EAvatar.Worker:
                                result = Resource.Drawable.Worker;
                                break;
                            case EAvatar.Zebra:
                                result = Resource.Drawable.Zebra;
                                break;
                        }
                    }

            }
            else
            {
                // No parameter at all selects the T-suffixed set, named as the enum member plus T,
                // for example Boy maps to BoyT.
                switch (value)
                {
                    case EAvatar.Army:
                        // Army still gets its own case here, because the default holds the medium
                        // Army id and not ArmyT.
                        result = Resource.Drawable.ArmyT;
                        break;
                    case EAvatar.Astronaut:
                        result = Resource.Drawable.AstronautT;
                        break;
                    case EAvatar.Boy:
                        result = Resource.Drawable.BoyT;
                        break;
                    case EAvatar.FighterJetPilot:
                        result = Resource.Drawable.FighterJetPilotT;
                        break;
                    case EAvatar.Fireman:
                        result = Resource.Drawable.FiremanT;
                        break;
                    case EAvatar.Girl:
                        result = Resource.Drawable.GirlT;
                        break;
                    case EAvatar.Lady:
                        result = Resource.Drawable.LadyT;
                        break;
                    case EAvatar.Lifeguard:
                        result = Resource.Drawable.LifeguardT;
                        break;
                    case EAvatar.Mailman:
                        result = Resource.Drawable.MailmanT;
                        break;
                    case EAvatar.ManInRedTShirt:
                        result = Resource.Drawable.ManInRedTShirtT;
                        break;
                    case EAvatar.ManInSuit:
                        result = Resource.Drawable.ManInSuitT;
                        break;
                    case EAvatar.MiningHelmet:
                        result = Resource.Drawable.MiningHelmetT;
                        break;
                    case EAvatar.Nurse:
                        result = Resource.Drawable.NurseT;
                        break;
                    case EAvatar.Pirate:
                        result = Resource.Drawable.PirateT;
                        break;
                    case EAvatar.Policeman:
                        result = Resource.Drawable.PolicemanT;
                        break;
                    case EAvatar.RetroIce:
                        result = Resource.Drawable.RetroIceT;
                        break;
                    case EAvatar.Robot:
                        result = Resource.Drawable.RobotT;
                        break;
                    case EAvatar.Sailor:
                        result = Resource.Drawable.SailorT;
                        break;
                    case EAvatar.SheriffWithHat:
                        result = Resource.Drawable.SheriffWithHatT;
                        break;
                    case EAvatar.ShoppingLady:
                        result = Resource.Drawable.ShoppingLadyT;
                        break;
                    case EAvatar.Spaceman:
                        result = Resource.Drawable.SpacemanT;
                        break;
                    case EAvatar.Steampunk:
                        result = Resource.Drawable.SteampunkT;
                        break;
                    case EAvatar.Summertime:
                        result = Resource.Drawable.SummertimeT;
                        break;
                    case EAvatar.SurferWithHat:
                        result = Resource.Drawable.SurferWithHatT;
                        break;
                    case EAvatar.Worker:
                        result = Resource.Drawable.WorkerT;
                        break;
                    case EAvatar.Zebra:
                        result = Resource.Drawable.ZebraT;
                        break;
                }
            }
            // At most one case assignment has run, so result holds either the selected id or the
            // medium Army fallback.
            return result;
        }

        /// <summary>
        /// Reverse lookup from a drawable id to an EAvatar. It is a separate public method and does
        /// not override the converter's ConvertBack, so callers invoke it by name.
        /// </summary>
        public EAvatar ConvertBackToAvatar(int value)
        {
            // Returned for every id without a case, which includes every tiny and T-suffixed id.
            // ConvertBackToAvatar(Resource.Drawable.BoyT) gives Army, while
            // ConvertBackToAvatar(Resource.Drawable.Boy) gives Boy.
            EAvatar result = EAvatar.Army;
            // C# case labels must be compile-time constants that are distinct from each other. The
            // switch therefore relies on the generated Resource.Drawable ids being constants, and
            // two equal ids would stop it compiling.
            switch (value)
            {
                // Listed explicitly even though the default already yields Army, which keeps this
                // case list in step with the enum order used in Convert.
                case Resource.Drawable.Army:
                    result = EAvatar.Army;
                    break;
                case Resource.Drawable.Astronaut:
                    result = EAvatar.Astronaut;
                    break;
                case Resource.Drawable.Boy:
                    result = EAvatar.Boy;
                    break;
                case Resource.Drawable.FighterJetPilot:
                    result = EAvatar.FighterJetPilot;
                    break;
                case Resource.Drawable.Fireman:
                    result = EAvatar.Fireman;
                    break;
                case Resource.Drawable.Girl:
                    result = EAvatar.Girl;
                    break;
                case Resource.Drawable.Lady:
                    result = EAvatar.Lady;
                    break;
                case Resource.Drawable.Lifeguard:
                    result = EAvatar.Lifeguard;
                    break;
                case Resource.Drawable.Mailman:
                    result = EAvatar.Mailman;
                    break;
                case Resource.Drawable.ManInRedTShirt:
                    result = EAvatar.ManInRedTShirt;
                    break;
                case Resource.Drawable.ManInSuit:
                    result = EAvatar.ManInSuit;
                    break;
                case Resource.Drawable.MiningHelmet:
                    result = EAvatar.MiningHelmet;
                    break;
                case Resource.Drawable.Nurse:
                    result = EAvatar.Nurse;
                    break;
                case Resource.Drawable.Pirate:
                    result = EAvatar.Pirate;
                    break;
                case Resource.Drawable.Policeman:
                    result = EAvatar.Policeman;
                    break;
                case Resource.Drawable.RetroIce:
                    result = EAvatar.RetroIce;
                    break;
                case Resource.Drawable.Robot:
                    result = EAvatar.Robot;
                    break;
                case Resource.Drawable.Sailor:
                    result = EAvatar.Sailor;
                    break;
                case Resource.Drawable.SheriffWithHat:
                    result = EAvatar.SheriffWithHat;
                    break;
                case Resource.Drawable.ShoppingLady:
                    result = EAvatar.ShoppingLady;
                    break;
                case Resource.Drawable.Spaceman:
                    result = EAvatar.Spaceman;
                    break;
                case Resource.Drawable.Steampunk:
                    result = EAvatar.Steampunk;
                    break;
                case Resource.Drawable.Summertime:
                    result = EAvatar.Summertime;
                    break;
                case Resource.Drawable.SurferWithHat:
                    result = EAvatar.SurferWithHat;
                    break;
                case Resource.Drawable.Worker:
                    result = EAvatar.Worker;
                    break;
                // The last case mirrors the last case of each Convert switch, so an avatar added
                // there needs a matching entry here as well.
                case Resource.Drawable.Zebra:
                    result = EAvatar.Zebra;
                    break;
            }
            // The round trip holds only for the medium set: ConvertBackToAvatar(Convert(v,
            // "medium")) returns v for every listed member, and any other set collapses to Army.
            return result;
        }
    }
}
