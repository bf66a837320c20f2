/*
 * Stores, reads and deletes files through the MvvmCross file store, which each method resolves
 * from the IoC container on every call instead of keeping it in a field. The three StoreFileAsync
 * overloads share one path. FileChecksAsync prepares the target, then the content is written and
 * the platform-native path is returned. When creating the folder or deleting a file fails, the
 * error is traced and not rethrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.File;
using Melrivan.MvvmCross;
using Melrivan.MvvmCross.AsyncExtensions;

namespace Fentavio.WelviTo.Fma.Mvx.Services
{
    public class LocalStorageService : ILocalStorageService
    {
        /// <summary>
        /// If a file already exists under this name, FileChecksAsync deletes it first, so the text
        /// replaces it entirely rather than being appended.
        /// </summary>
        public async Task<string> StoreFileAsync(string folder, string fileFullName, string fileAsText)
        {
            var filestore = Cirrious.CrossCore.Mvx.Resolve<IMvxFileStore>();
            string fileCreated = await FileChecksAsync(folder, fileFullName, filestore).ConfigureAwait(false);

            await filestore.WriteFileAsync(fileCreated, fileAsText).ConfigureAwait(false);
            // The caller gets the native path, not the store-relative path that was written to.
            return await filestore.NativePathAsync(fileCreated).ConfigureAwait(false);
        }

        public async Task<string> StoreFileAsync(string folder, string fileFullName, byte[] fileAsBytes)
        {
            var filestore = Cirrious.CrossCore.Mvx.Resolve<IMvxFileStore>();
            string fileCreated = await FileChecksAsync(folder, fileFullName, filestore).ConfigureAwait(false);

            await filestore.WriteFileAsync(fileCreated, fileAsBytes).ConfigureAwait(false);
            return await filestore.NativePathAsync(fileCreated).ConfigureAwait(false);
        }

        /// <summary>
        /// The store supplies the stream, and the callback writes the content into it.
        /// </summary>
        public async Task<string> StoreFileAsync(string folder, string fileFullName, Action<Stream> streamAction)
        {
            var filestore = Cirrious.CrossCore.Mvx.Resolve<IMvxFileStore>();
            string fileCreated = await FileChecksAsync(folder, fileFullName, filestore).ConfigureAwait(false);

            await filestore.WriteFileAsync(fileCreated, streamAction).ConfigureAwait(false);
            return await filestore.NativePathAsync(fileCreated).ConfigureAwait(false);
        }

        /// <summary>
        /// Failures are only traced, so a caller cannot tell whether the file was actually removed.
        /// </summary>
        public async Task DeleteFileAsync(string folder, string fileFullName)
        {
            var filestore = Cirrious.CrossCore.Mvx.Resolve<IMvxFileStore>();
            try
            {
                    await filestore.DeleteFileAsync(filestore.PathCombine(folder, fileFullName)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Cirrious.CrossCore.Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "LocalStorageService.DeleteFile", ex.Message + " - " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Passing true makes the deletion recursive, so the folder's contents go with it.
        /// </summary>
        public async Task DeleteFolderAsync(string folder)
        {
            await Cirrious.CrossCore.Mvx.Resolve<IMvxFileStore>().DeleteFolderAsync(folder, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the store path, this neither creates the folder nor checks that the file exists
        /// first.
        /// </summary>
        public async Task<string> TryReadTextFileAsync(string folder, string fileFullName)
        {
            var filestore = Cirrious.CrossCore.Mvx.Resolve<IMvxFileStore>();

            string fileCreated = await filestore.PathCombineAsync(folder, fileFullName).ConfigureAwait(false);
            return await filestore.TryReadTextFileAsync(fileCreated).ConfigureAwait(false);
        }

        private async Task<string> FileChecksAsync(string folder, string fileFullName, IMvxFileStore filestore)
        {
            try
            {
                // A failure here is traced and swallowed, and the path is still built and returned
                // below.
                await filestore.EnsureFolderExistsAsync(folder).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Cirrious.CrossCore.Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "LocalStorageService.FileChecks", ex.Message + " - " + ex.StackTrace);
            }

            string fileCreated = filestore.PathCombine(folder, fileFullName);
            if (await filestore.ExistsAsync(fileCreated).ConfigureAwait(false))
            {
                // The file is deleted through DeleteFileAsync, which swallows its own errors, so a
                // failed delete does not stop the write that follows.
                await DeleteFileAsync(folder,fileFullName).ConfigureAwait(false);
            }
            return fileCreated;
        }
    }
}
