/*
 * Wraps each IMvxTrace.Trace overload in an awaitable extension method: the Trace call runs inside
 * a task started by Task.Factory.StartNew, and awaiting it with ConfigureAwait(false) skips
 * resuming on the caller's captured context.
 */
using System;
using Cirrious.CrossCore.Platform;
using System.Threading.Tasks;

namespace Melrivan.MvvmCross.AsyncExtensions
{
    public static class TraceAsyncExtensions
    {
        public static async Task TraceAsync(this IMvxTrace mvxTrace, MvxTraceLevel level, string tag, Func<string> message) 
        {
            // The message delegate is passed on uninvoked, so building the string is left to
            // Trace.
            await Task.Factory.StartNew(() => mvxTrace.Trace (level, tag, message)).ConfigureAwait(false);
        }

        public static async Task TraceAsync(this IMvxTrace mvxTrace, MvxTraceLevel level, string tag, string message)
        {
            await Task.Factory.StartNew(() => mvxTrace.Trace (level, tag, message)).ConfigureAwait(false);
        }

        public static async Task TraceAsync(this IMvxTrace mvxTrace, MvxTraceLevel level, string tag, string message, params object[] args) 
        {
            await Task.Factory.StartNew(() => mvxTrace.Trace (level, tag, message, args)).ConfigureAwait(false);
        }
    }
}
