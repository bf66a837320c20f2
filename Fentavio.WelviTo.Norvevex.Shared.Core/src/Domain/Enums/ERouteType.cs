/*
 * Route kinds where 5 is unused; after Route1 at 10, the rest take 11 to 13.
 */
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
	public enum ERouteType
    {
        Unknown = 0,
        T30 = 1,
        T40 = 2,
        T50 = 3,
        M40 = 4,
        T55 = 6,
        T60 = 7,
        T100 = 8,
		T1337 = 9,
        Route1 = 10, Route2, Route3, ContinuousWalking
    }
}
