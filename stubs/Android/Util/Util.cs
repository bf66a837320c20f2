// Stand-in for Android.Util (Mono.Android): Log writes to System.Diagnostics.Trace (Android's log is
// not the screen), DisplayMetrics holds the screen's width and density.
namespace Android.Util
{
    using System.Diagnostics;

    public static class Log
    {
        public static void Debug(string tag, string msg)
        {
            Trace.WriteLine(msg, "D/" + tag);
        }

        public static void Info(string tag, string msg)
        {
            Trace.WriteLine(msg, "I/" + tag);
        }

        public static void Verbose(string tag, string msg)
        {
            Trace.WriteLine(msg, "V/" + tag);
        }
    }

    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public float Density { get; set; }
    }
}
