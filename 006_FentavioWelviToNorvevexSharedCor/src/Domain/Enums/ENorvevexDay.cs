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
        NoNorvevex = Day0,
        Pretraining = Day0,
        BeforeNORVEVEX = Day0,
        DayOfArrival = Day1,
        EveningAfterArrival = Day4,
        AfterNORVEVEX = Day5,
        BeforeRace = Day0,
        Monday = Day1,
        Friday = Day4,
        AfterRace = Day5,
        Undefined = Day0,
        Finish = Day5,
        Day6 = 6,
        DayOne = Day1, DayTwo = Day2, DayThree = Day3, DayFour = Day4,
        Tuesday = Day2, Wednesday = Day3, Thursday = 7, Saturday = Day5
    }
    
}
