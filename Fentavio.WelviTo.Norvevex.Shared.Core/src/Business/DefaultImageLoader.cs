/*
 * Writes the embedded image to local storage twice, as the full image and as the thumbnail, then
 * saves both returned paths in the session state. The paths are saved only after both writes have
 * finished.
 */
using System;
using System.Threading.Tasks;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    /// <summary>
    /// Stores the image shown where a content image has not been downloaded.
    /// </summary>
    public static class DefaultImageLoader
    {
        private const string FilesFolder = "files";

        // A transparent PNG of one pixel.
        private static readonly byte[] DefaultImage = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static async Task InitializeDefaultImagesAsync()
        {
            var localStorage = Mvx.Resolve<ILocalStorageService>();
            // ConfigureAwait(false) lets the rest continue on any thread, since nothing here
            // touches the UI.
            var imagePath = await localStorage.StoreFileAsync(FilesFolder, "default.png", DefaultImage).ConfigureAwait(false);
            // The same bytes are stored again, so the thumbnail file is identical to the full
            // image.
            var thumbnailPath = await localStorage.StoreFileAsync(FilesFolder, "default_thumbnail.png", DefaultImage).ConfigureAwait(false);
            await SessionState.SaveDefaultImagesLocation(imagePath, thumbnailPath).ConfigureAwait(false);
        }
    }
}
