// Stand-in for MvvmCross 3's trace contract (Cirrious.CrossCore.Platform).
namespace Cirrious.CrossCore.Platform
{
    using System;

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
}
