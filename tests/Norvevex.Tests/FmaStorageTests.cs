/*
 * Tests the Fma local storage layers over a file store that TestContainer.Reset prepares for each
 * test instance: the per-type object store, the file service that writes by folder and name, and
 * the configuration manager for a settings file. Field initialisers run in order, so the reset
 * happens before ILocalStorageService is resolved. Storing a list replaces what was stored before,
 * a missing single object or text file reads as null, and settings that were never persisted load
 * as a new instance.
 */
namespace Norvevex.Tests
{
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Cirrious.CrossCore;
    using Fentavio.WelviTo.Fma.Mvx.Cms;
    using Fentavio.WelviTo.Fma.Mvx.Configuration;
    using Fentavio.WelviTo.Fma.Mvx.Data;
    using Fentavio.WelviTo.Fma.Mvx.Services;
    using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
    using Xunit;

    public class StoredItem : ObjectBase
    {
        public string Name { get; set; }

        public CmsFile Image { get; set; }
    }

    public class Settings
    {
        public int RegisteredParticipantId { get; set; }
    }

    public class FmaStorageTests
    {
        /// <summary>
        /// Must stay above _localStorage, which is resolved from the container this reset prepares.
        /// </summary>
        private readonly Cirrious.MvvmCross.Plugins.File.MvxFileStore _fileStore = TestContainer.Reset();
        private readonly ILocalStorageService _localStorage = Mvx.Resolve<ILocalStorageService>();

        [Fact]
        public async Task ObjectsAreStoredAndReadBackAndAStoreWithoutOneDeletesIt()
        {
            var storage = new LocalObjectStorageService<StoredItem>();
            // Nothing stored yet gives an empty list, not null.
            Assert.Empty(await storage.GetAllObjectsAsync());

            await storage.StoreObjectsAsync(new[] { new StoredItem { Id = 1, Name = "a" }, new StoredItem { Id = 2, Name = "b" } });
            Assert.Equal(new[] { "a", "b" }, (await storage.GetAllObjectsAsync()).Select(i => i.Name));

            // Storing a shorter list replaces the whole set without merging, so only Id 2 remains.
            await storage.StoreObjectsAsync(new[] { new StoredItem { Id = 2, Name = "b" } });
            Assert.Equal(2, Assert.Single(await storage.GetAllObjectsAsync()).Id);
        }

        [Fact]
        public async Task ASingleObjectIsStoredAndAMissingOneReadsAsNull()
        {
            var storage = new LocalObjectStorageService<StoredItem>();
            Assert.Null(await storage.GetObjectAsync());

            await storage.StoreObjectAsync(new StoredItem { Id = 7, Name = "walker" });
            Assert.Equal("walker", (await storage.GetObjectAsync()).Name);
        }

        [Fact]
        public async Task ACmsFileInsideAnotherObjectIsStoredWithItsIdOnly()
        {
            await new LocalObjectStorageService<StoredItem>().StoreObjectsAsync(new[] { new StoredItem { Id = 1, Image = new CmsFile { Id = 5, Name = "map.png" } } });
            // A CmsFile nested in another object keeps only its Id in storage, so its Name reads
            // back as null.
            var image = (await new LocalObjectStorageService<StoredItem>().GetAllObjectsAsync())[0].Image;
            Assert.Equal(5, image.Id);
            Assert.Null(image.Name);

            await new LocalObjectStorageService<CmsFile>().StoreObjectsAsync(new[] { new CmsFile { Id = 5, Name = "map.png" } });
            // Stored as its own type, the CmsFile keeps its Name.
            Assert.Equal("map.png", (await new LocalObjectStorageService<CmsFile>().GetAllObjectsAsync())[0].Name);
        }

        [Fact]
        public async Task FilesAreStoredReplacedReadAndDeleted()
        {
            var path = await _localStorage.StoreFileAsync("files", "a.txt", "first");
            // The returned path is the file store's native path for folder/name.
            Assert.Equal(_fileStore.NativePath("files/a.txt"), path);
            // Storing under the same name overwrites the file.
            await _localStorage.StoreFileAsync("files", "a.txt", "second");
            Assert.Equal("second", await _localStorage.TryReadTextFileAsync("files", "a.txt"));

            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(await _localStorage.StoreFileAsync("files", "b.bin", new byte[] { 1 })));
            // The stream overload hands over a writable stream, and the returned path is read back
            // to check the byte.
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(await _localStorage.StoreFileAsync("files", "c.bin", s => s.WriteByte(2))));

            await _localStorage.DeleteFileAsync("files", "a.txt");
            // A deleted file reads as null instead of throwing.
            Assert.Null(await _localStorage.TryReadTextFileAsync("files", "a.txt"));
            await _localStorage.DeleteFolderAsync("files");
            Assert.False(_fileStore.FolderExists("files"));
        }

        [Fact]
        public async Task SettingsAreNewUntilPersistedThenLoaded()
        {
            var manager = new ConfigurationManager("config.json");
            // With no saved file, LoadAsync returns a new Settings, so RegisteredParticipantId is
            // 0.
            Assert.Equal(0, (await manager.LoadAsync<Settings>()).RegisteredParticipantId);

            await manager.PersistAsync(new Settings { RegisteredParticipantId = 12 });
            // A new manager on the same file name reads 12, so the value lives in the file and not
            // in the manager instance.
            Assert.Equal(12, (await new ConfigurationManager("config.json").LoadAsync<Settings>()).RegisteredParticipantId);
        }
    }
}
