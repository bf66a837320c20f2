/*
 * Declares a contract for running batches of asynchronous actions, by default waiting on file
 * downloads.
 */
namespace Fentavio.WelviTo.Fma.Mvx.Cms.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ISyncService
    {
        Task ProcessSyncAsync(IEnumerable<Func<Task>> actions, bool waitForFileDownloads = true);
    }
}
