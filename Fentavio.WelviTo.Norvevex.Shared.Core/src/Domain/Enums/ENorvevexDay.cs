namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
    ///<summary>
    /// Day indexes used to fetch data from model at runtime
    ///</summary>
    public enum ENorvevexDay
    {
        /// <summary>
        /// NorvevexDay.ToString("G") builds text keys from these names, so renaming a member breaks its
        /// label lookup.
        /// </summary>
        Day0,
        Day1,
        Day2,
        Day3,
        Day4,
        Day5,
        Day6
    }
    
}
