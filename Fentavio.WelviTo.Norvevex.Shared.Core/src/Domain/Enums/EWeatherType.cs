namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
    /// <summary>
    /// Weather image types (do not forget to update <see cref="IImageAsset"/> if new enum is added
    /// </summary>
    public enum EWeatherType
    {
        /// <summary>
        /// Weather image lookup depends on these names; a new member needs a matching image asset.
        /// </summary>
        Cap,
        Clouds,
        Cloudy,
        Heat,
        HeatDrink,
        Rain,
        Showers,
        Sunny,
        Thunder,
        Windy,
        Fog = 10, Haze, Mist, Snow
    }
}
