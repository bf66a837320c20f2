/*
 * Location kinds with fixed numbers zero to three, where zero means unknown.
 */
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums
{
    public enum EImproveType
    {
        Unkown = 0,
        CurrentLocation = 1,
        KnownLocation = 2,
        ExpectedLocation = 3,
    }
}
