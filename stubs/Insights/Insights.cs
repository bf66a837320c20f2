// Plain stand-in for the analytics service (Xamarin.Insights): nothing is recorded or sent.
namespace Xamarin
{
    public static class Insights
    {
        public static void Identify(string uid, string key, string value)
        {
        }

        public static void Track(string trackIdentifier)
        {
        }
    }
}
