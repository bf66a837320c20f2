namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
    public enum EBlisterStatus
    {
        /// <summary>
        /// The explicit values keep the numbers stable if the members are reordered.
        /// </summary>
        Nothing = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Collected, Missing, NotCollected, Unknown,
        INITIAL, PARTIAL, ARRIVED, REFUSED
    }
}
