/*
 * Lists the avatar choices. No member has an explicit value, so each takes its position from zero,
 * and inserting or reordering members shifts the number of every later one.
 */
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	/// <summary>
	///     The Icon/Avatar type
	/// </summary>
	/// <remarks>If you change enum types please check <see cref="IImageAsset" /> imageProducts</remarks>
    public enum EAvatar
    {
        /// <summary>
        /// Male1 through Male12 are 0 to 11, and Female1 through Female12 are 12 to 23.
        /// </summary>
        Male1,
        Male2,
        Male3,
        Male4,
        Male5,
        Male6,
        Male7,
        Male8,
        Male9,
        Male10,
        Male11,
        Male12,
        Female1,
        Female2,
        Female3,
        Female4,
        Female5,
        Female6,
        Female7,
        Female8,
        Female9,
        Female10,
        Female11,
        Female12,
		/// <summary>
		/// Group is 24, and the named figures on the next two lines run from Army at 25 to Zebra at
		/// 50.
		/// </summary>
		Group,
        Army, Astronaut, Boy, FighterJetPilot, Fireman, Girl, Lady, Lifeguard, Mailman, ManInRedTShirt, ManInSuit, MiningHelmet, Nurse,
        Pirate, Policeman, RetroIce, Robot, Sailor, SheriffWithHat, ShoppingLady, Spaceman, Steampunk, Summertime, SurferWithHat, Worker, Zebra,
        /// <summary>
        /// The Green walking set runs from 51 to 59, the Orange set from 60 to 68, and
        /// Aniwalk_Normal is 69.
        /// </summary>
        Walk_Green_Normal_R, Walk_Green_Normal_R_Bl, Walk_Green_Normal_R_Or, Walk_Green_Normal_R_Pi, Walk_Green_Normal_R_Pu, Walk_Green_Normal_R_Re,
        Walk_Green_Normal_R_Tu, Walk_Green_Normal_R_Wh, Walk_Green_Normal_R_Yw,
        Walk_Orange_Normal_R, Walk_Orange_Normal_R_Bl, Walk_Orange_Normal_R_Gn, Walk_Orange_Normal_R_Pi, Walk_Orange_Normal_R_Pu, Walk_Orange_Normal_R_Re,
        Walk_Orange_Normal_R_Tu, Walk_Orange_Normal_R_Wh, Walk_Orange_Normal_R_Yw,
        Aniwalk_Normal
    }
}
