namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
    /// <summary>
    /// This enum contains all possible Point of Interests on the route. Make sure that the same enum is used in the Api project
    /// </summary>
    public enum EPoiType
    {
        /// <summary>
        /// Toilet
        /// </summary>
	    Toilet,
        /// <summary>
        /// Medical
        /// </summary>
        Medical,
        /// <summary>
        /// Water
        /// </summary>
	    Water,
        /// <summary>
        /// Friends
        /// </summary>
	    Friends,
        Ambulance = Medical,
        Medic = Medical,
        Danger, Police, Red, Resting, Viewpoint, Shop, Overnight
    }
}
