/*
 * Wraps each synchronous IMvxFileStore operation in a task so callers can await file work instead
 * of blocking. Every method hands the same store instance and its arguments to
 * Task.Factory.StartNew, awaits the result with ConfigureAwait(false), and passes back any return
 * value. The store itself is called from the started task, so its own thread rules still apply.
 * Exceptions thrown by the store come out of the await rather than at the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Plugins.File;

namespace Melrivan.MvvmCross.AsyncExtensions
{
    public static class FileStoreAsyncExtensions
    {
        /// <summary>
        /// StartNew without a scheduler uses TaskScheduler.Current, which is the thread pool unless
        /// this is called from inside a task on another scheduler. ConfigureAwait(false) lets the
        /// code after the await resume without the caller's synchronization context.
        /// </summary>
        public static async Task DeleteFileAsync(this IMvxFileStore mvxFileStore, string path)
        {
            await
                Task.Factory.StartNew(() => mvxFileStore.DeleteFile(path))
                    .ConfigureAwait(false);
        }

        public static async Task DeleteFolderAsync(this IMvxFileStore mvxFileStore, string folderPath, bool recursive)
        {
            await
                Task.Factory.StartNew(() => mvxFileStore.DeleteFolder(folderPath, recursive))
                    .ConfigureAwait(false);
        }

        public static async Task EnsureFolderExistsAsync(this IMvxFileStore mvxFileStore, string folderPath)
        {
            await
                Task.Factory.StartNew(() => mvxFileStore.EnsureFolderExists(folderPath))
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// The bool is the store's own answer, taken in the task and handed back unchanged.
        /// </summary>
        public static async Task<bool> ExistsAsync(this IMvxFileStore mvxFileStore, string path)
        {
            return await
                Task.Factory.StartNew(() => mvxFileStore.Exists(path))
                    .ConfigureAwait(false);
        }

        public static async Task<bool> FolderExistsAsync(this IMvxFileStore mvxFileStore, string folderPath)
        {
            return await
                Task.Factory.StartNew(() => mvxFileStore.FolderExists(folderPath))
                    .ConfigureAwait(false);
        }

        public static async Task<IEnumerable<string>> GetFilesInAsync(this IMvxFileStore mvxFileStore, string folderPath)
        {
            return await
                Task.Factory.StartNew(() => mvxFileStore.GetFilesIn(folderPath))
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// Path helpers are wrapped the same way, so even these string operations cost a task
        /// switch.
        /// </summary>
        public static async Task<string> NativePathAsync(this IMvxFileStore mvxFileStore, string path)
        {
            return await
                Task.Factory.StartNew(() => mvxFileStore.NativePath(path))
                    .ConfigureAwait(false);
        }

        public static async Task<string> PathCombineAsync(this IMvxFileStore mvxFileStore, string items0, string items1)
        {
            return await
                Task.Factory.StartNew(() => mvxFileStore.PathCombine(items0, items1))
                    .ConfigureAwait(false);
        }

        public static async Task<bool> TryMoveAsync(this IMvxFileStore mvxFileStore, string from, string to,
            bool deleteExistingTo)
        {
            return await
                Task.Factory.StartNew(() => mvxFileStore.TryMove(from, to, deleteExistingTo))
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// readMethod is invoked inside the started task, not on the caller's thread. Any state it
        /// touches must allow that.
        /// </summary>
        public static async Task<bool> TryReadBinaryFileAsync(this IMvxFileStore mvxFileStore, string path, Func<Stream, bool> readMethod)
        {
            return await
                Task.Factory.StartNew(() => mvxFileStore.TryReadBinaryFile(path, readMethod))
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// Turns the store's out-parameter pattern into a nullable result. A true return gives the
        /// bytes, and a false return leaves null.
        /// </summary>
        public static async Task<byte[]> TryReadBinaryFileAsync(this IMvxFileStore mvxFileStore, string path)
        {
            byte[] result = null;
            await
                Task.Factory.StartNew(() =>
                {
                    byte[] temp;
                    // The out value is copied into the captured result only on success. The await
                    // makes that write visible before the return.
                    if (mvxFileStore.TryReadBinaryFile(path, out temp))
                    {
                        result = temp;
                    }
                }).ConfigureAwait(false);
            // Callers must treat null as the failure signal, because the store's bool is not
            // passed on.
            return result;
        }

        /// <summary>
        /// Follows the binary overload: the text on success, or null when TryReadTextFile reports
        /// false.
        /// </summary>
        public static async Task<string> TryReadTextFileAsync(this IMvxFileStore mvxFileStore, string path)
        {
            string result = null;
            await
                Task.Factory.StartNew(() =>
                {
                    string temp;
                    if (mvxFileStore.TryReadTextFile(path, out temp))
                    {
                        result = temp;
                    }
                }).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// writeMethod runs inside the task with the stream the store supplies.
        /// </summary>
        public static async Task WriteFileAsync(this IMvxFileStore mvxFileStore, string path, Action<Stream> writeMethod)
        {
            await
                Task.Factory.StartNew(() => mvxFileStore.WriteFile(path, writeMethod))
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// contents is passed to the store unchanged inside the task. A lazy sequence is therefore
        /// enumerated off the caller's thread.
        /// </summary>
        public static async Task WriteFileAsync(this IMvxFileStore mvxFileStore, string path, IEnumerable<byte> contents)
        {
            await
                Task.Factory.StartNew(() => mvxFileStore.WriteFile(path, contents))
                    .ConfigureAwait(false);
        }

        public static async Task WriteFileAsync(this IMvxFileStore mvxFileStore, string path, string contents)
        {
            await
                Task.Factory.StartNew(() => mvxFileStore.WriteFile(path, contents))
                    .ConfigureAwait(false);
        }
    }
}
