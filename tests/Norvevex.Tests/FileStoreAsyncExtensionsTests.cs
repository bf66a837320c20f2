/*
 * Exercises the async extensions over MvxFileStore against a new temp folder: writing text, bytes
 * and stream callbacks, reading them back, moving, listing and deleting. Reading a missing file
 * gives null, while a store failure such as deleting a missing folder comes out as an exception
 * when the task is awaited.
 */
namespace Norvevex.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Cirrious.MvvmCross.Plugins.File;
    using Melrivan.MvvmCross.AsyncExtensions;
    using Xunit;

    public class FileStoreAsyncExtensionsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder name under
        /// the temp path.
        /// </summary>
        private readonly IMvxFileStore _store = new MvxFileStore(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

        [Fact]
        public async Task FilesAreWrittenReadMovedListedAndDeleted()
        {
            await _store.EnsureFolderExistsAsync("data");
            var path = await _store.PathCombineAsync("data", "a.json");
            await _store.WriteFileAsync(path, "{}");
            await _store.WriteFileAsync("data/b.bin", new byte[] { 1, 2 });
            await _store.WriteFileAsync("data/c.bin", stream => stream.WriteByte(3));

            Assert.Equal("{}", await _store.TryReadTextFileAsync(path));
            Assert.Equal(new byte[] { 1, 2 }, await _store.TryReadBinaryFileAsync("data/b.bin"));
            // The callback's result is passed back, here true when the one stored byte is 3.
            Assert.True(await _store.TryReadBinaryFileAsync("data/c.bin", stream => stream.ReadByte() == 3));
            Assert.True(File.Exists(await _store.NativePathAsync(path)));

            // The move succeeds because d.bin does not exist yet.
            Assert.True(await _store.TryMoveAsync("data/b.bin", "data/d.bin", false));
            Assert.False(await _store.ExistsAsync("data/b.bin"));
            // GetFileName drops the folder part, and sorting removes any dependence on the listing
            // order.
            Assert.Equal(new[] { "a.json", "c.bin", "d.bin" }, (await _store.GetFilesInAsync("data")).Select(Path.GetFileName).OrderBy(n => n));

            await _store.DeleteFileAsync(path);
            Assert.False(await _store.ExistsAsync(path));
            await _store.DeleteFolderAsync("data", true);
            Assert.False(await _store.FolderExistsAsync("data"));
        }

        [Fact]
        public async Task AMissingFileReadsAsNull()
        {
            Assert.Null(await _store.TryReadTextFileAsync("missing.json"));
            Assert.Null(await _store.TryReadBinaryFileAsync("missing.bin"));
        }

        [Fact]
        public async Task StoreErrorsSurfaceWhenTheTaskIsAwaited()
        {
            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => _store.DeleteFolderAsync("missing", true));
        }
    }
}
