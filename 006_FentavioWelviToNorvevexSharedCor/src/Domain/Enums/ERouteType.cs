namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	public enum ERouteType
    {
        /// <summary>
        /// Value 5 is skipped, so the numbers cannot be treated as a continuous range.
        /// </summary>
        Unknown = 0,
        T30 = 1,
        T40 = 2,
        T50 = 3,
        M40 = 4,
        T55 = 6,
        T60 = 7,
        T100 = 8,
		T1337 = 9,
        Red = T30, Yellow = T40, Green = T50, Blue = M40,
        NormalOut = T30, NormalIn = T40, FastOut = T50, FastIn = M40,
        UK = T30, EU = T40, Africa = T50, US = M40,
        T30Km = T30, T40Km = T40, T50Km = T50, M40Km = M40,
        Route30Km = T30, Route40Km = T40, Route50Km = T50, RouteMilitair40Km = M40,
        Route1 = 10, Route2, Route3, ContinuousWalking
    }
}
