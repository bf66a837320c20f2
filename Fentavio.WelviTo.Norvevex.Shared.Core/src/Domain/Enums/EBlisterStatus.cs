namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
    public enum EBlisterStatus
    {
        /// <summary>
        /// Nothing to High have explicit values; the members after them take the following numbers
        /// in order.
        /// </summary>
        Nothing = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Collected, Missing, NotCollected, Unknown,
        INITIAL, PARTIAL, ARRIVED, REFUSED
    }
}
