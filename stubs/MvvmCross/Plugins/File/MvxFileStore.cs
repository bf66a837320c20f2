// Stand-in for MvvmCross 3's File plugin (Cirrious.MvvmCross.Plugins.File): the store works on disk,
// every path taken relative to one root folder, as the app's private storage on a device.
namespace Cirrious.MvvmCross.Plugins.File
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public interface IMvxFileStore
    {
        bool TryReadTextFile(string path, out string contents);

        bool TryReadBinaryFile(string path, out byte[] contents);

        bool TryReadBinaryFile(string path, Func<Stream, bool> readMethod);

        void WriteFile(string path, string contents);

        void WriteFile(string path, IEnumerable<byte> contents);

        void WriteFile(string path, Action<Stream> writeMethod);

        bool TryMove(string from, string to, bool deleteExistingTo);

        bool Exists(string path);

        bool FolderExists(string folderPath);

        string PathCombine(string items0, string items1);

        string NativePath(string path);

        void EnsureFolderExists(string folderPath);

        IEnumerable<string> GetFilesIn(string folderPath);

        void DeleteFile(string path);

        void DeleteFolder(string folderPath, bool recursive);
    }

    public class MvxFileStore : IMvxFileStore
    {
        private readonly string _root;

        public MvxFileStore(string rootFolder)
        {
            _root = Path.GetFullPath(rootFolder);
            Directory.CreateDirectory(_root);
        }

        public bool TryReadTextFile(string path, out string contents)
        {
            contents = Exists(path) ? System.IO.File.ReadAllText(NativePath(path)) : null;
            return contents != null;
        }

        public bool TryReadBinaryFile(string path, out byte[] contents)
        {
            contents = Exists(path) ? System.IO.File.ReadAllBytes(NativePath(path)) : null;
            return contents != null;
        }

        public bool TryReadBinaryFile(string path, Func<Stream, bool> readMethod)
        {
            if (!Exists(path))
            {
                return false;
            }

            using (var stream = System.IO.File.OpenRead(NativePath(path)))
            {
                return readMethod(stream);
            }
        }

        public void WriteFile(string path, string contents)
        {
            System.IO.File.WriteAllText(NativePath(path), contents);
        }

        public void WriteFile(string path, IEnumerable<byte> contents)
        {
            System.IO.File.WriteAllBytes(NativePath(path), contents.ToArray());
        }

        public void WriteFile(string path, Action<Stream> writeMethod)
        {
            using (var stream = System.IO.File.Create(NativePath(path)))
            {
                writeMethod(stream);
            }
        }

        /// <summary>
        /// A move that fails on disk throws out of this stub, whereas MvvmCross's store catches the
        /// exception, traces it and returns false.
        /// </summary>
        public bool TryMove(string from, string to, bool deleteExistingTo)
        {
            if (!Exists(from) || (Exists(to) && !deleteExistingTo))
            {
                return false;
            }

            System.IO.File.Move(NativePath(from), NativePath(to), true);
            return true;
        }

        public bool Exists(string path)
        {
            return System.IO.File.Exists(NativePath(path));
        }

        public bool FolderExists(string folderPath)
        {
            return Directory.Exists(NativePath(folderPath));
        }

        public string PathCombine(string items0, string items1)
        {
            return Path.Combine(items0, items1);
        }

        public string NativePath(string path)
        {
            return Path.Combine(_root, path);
        }

        public void EnsureFolderExists(string folderPath)
        {
            Directory.CreateDirectory(NativePath(folderPath));
        }

        public IEnumerable<string> GetFilesIn(string folderPath)
        {
            return Directory.GetFiles(NativePath(folderPath));
        }

        public void DeleteFile(string path)
        {
            System.IO.File.Delete(NativePath(path));
        }

        public void DeleteFolder(string folderPath, bool recursive)
        {
            Directory.Delete(NativePath(folderPath), recursive);
        }
    }
}
