namespace Fentavio.WelviTo.Fma.Mvx.Services.Interfaces
{
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a service for interaction with local file system.
    /// </summary>
    public interface ILocalStorageService
    {
        /// <summary>
        /// Stores the file to local storage. file's content is a text.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="fileFullName">Full name of the file.</param>
        /// <param name="fileAsText">The file as text.</param>
        /// <returns><see cref="Task"/> of the file result.</returns>
        Task<string> StoreFileAsync(string folder, string fileFullName, string fileAsText);

        /// <summary>
        /// Stores the file to local storage. file's content is a sequence of bytes.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="fileFullName">Full name of the file.</param>
        /// <param name="fileAsBytes">The file as bytes.</param>
        /// <returns><see cref="Task"/> of the file result.</returns>
        Task<string> StoreFileAsync(string folder, string fileFullName, byte[] fileAsBytes);

        /// <summary>
        /// Stores the file asynchronously.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="fileFullName">Full name of the file.</param>
        /// <param name="streamAction">The stream action.</param>
        Task<string> StoreFileAsync(string folder, string fileFullName, System.Action<Stream> streamAction);

        /// <summary>
        /// Delete the file
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="fileFullName">Full name of the file.</param>
        /// <returns>A Task.</returns>
        Task DeleteFileAsync(string folder, string fileFullName);

        /// <summary>
        /// Delete the folder.
        /// </summary>
        /// <param name="folder">
        /// The folder.
        /// </param>
        /// <returns>
        /// A Task.
        /// </returns>
        Task DeleteFolderAsync(string folder);

        /// <summary>
        /// Tries the read file from path.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="fileFullName">Full name of the file.</param>
        /// <returns><see cref="Task"/> with the file's text.</returns>
        Task<string> TryReadTextFileAsync(string folder, string fileFullName);
    }
}
