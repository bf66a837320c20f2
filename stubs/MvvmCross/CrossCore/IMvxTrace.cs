// Stand-in for MvvmCross 3's trace (Cirrious.CrossCore.Platform): the contract, and a trace that
// writes to standard error.
namespace Cirrious.CrossCore.Platform
{
    using System;
    using System.IO;

    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
        void Trace(MvxTraceLevel level, string tag, Func<string> message);

        void Trace(MvxTraceLevel level, string tag, string message);

        void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
    }

    public class MvxConsoleTrace : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, Func<string> message)
        {
            Trace(level, tag, message());
        }

        public void Trace(MvxTraceLevel level, string tag, string message)
        {
            Console.Error.WriteLine("{0} {1}: {2}", level, tag, message);
        }

        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            Trace(level, tag, string.Format(message, args));
        }
    }

    /// <summary>Reads a resource that ships with the app: whether it is there, its stream, its text (null where there is none).</summary>
    public interface IMvxResourceLoader
    {
        bool ResourceExists(string resourcePath);

        void GetResourceStream(string resourcePath, Action<Stream> streamAction);

        string GetTextResource(string resourcePath);
    }
}
