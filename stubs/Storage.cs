// A stand-in for the Windows Runtime's storage API: the app's folders are real folders here,
// and files, streams, readers and writers work on real files.
using System;
using System.Collections.Generic;
using System.IO;
using IOPath = System.IO.Path;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }
    public enum FileAccessMode { Read, ReadWrite }

    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        /// <summary>The folder LocalState under the app's base directory, created on first use.</summary>
        public StorageFolder LocalFolder
        {
            get { return new StorageFolder(Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "LocalState")).FullName); }
        }
    }

    public static class KnownFolders
    {
        public static StorageFolder PicturesLibrary
        {
            get { return new StorageFolder(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify)); }
        }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }
        public string Path { get; private set; }

        public Task<StorageFile> GetFileAsync(string name)
        {
            return Task.FromResult(StorageFile.Existing(IOPath.Combine(Path, name)));
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = IOPath.Combine(Path, desiredName);
            // GenerateUniqueName and OpenIfExists both hand back the existing file untouched here,
            // whereas the Windows Runtime gives GenerateUniqueName a new file under a changed
            // name.
            if (!File.Exists(path) || option == CreationCollisionOption.ReplaceExisting)
                File.WriteAllBytes(path, new byte[0]);
            else if (option == CreationCollisionOption.FailIfExists)
                throw new IOException("The file exists: " + path);
            return Task.FromResult(new StorageFile(path));
        }

        internal IEnumerable<StorageFile> Files()
        {
            return Directory.Exists(Path) ? Directory.GetFiles(Path).OrderBy(f => f, StringComparer.Ordinal).Select(f => new StorageFile(f)) : new StorageFile[0];
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = path; }
        public string Path { get; private set; }
        public string Name { get { return IOPath.GetFileName(Path); } }

        internal static StorageFile Existing(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("The system cannot find the file specified.", path);
            return new StorageFile(path);
        }

        /// <summary>ms-appx:///x is the file x under the app's base directory.</summary>
        public static Task<StorageFile> GetFileFromApplicationUriAsync(Uri uri)
        {
            return Task.FromResult(Existing(IOPath.Combine(AppContext.BaseDirectory, uri.AbsolutePath.TrimStart('/'))));
        }

        public Task<IRandomAccessStream> OpenReadAsync()
        {
            return OpenAsync(FileAccessMode.Read);
        }

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            FileStream stream = accessMode == FileAccessMode.Read
                ? new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
                : new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            return Task.FromResult<IRandomAccessStream>(new RandomAccessStream(stream));
        }
    }

    public static class FileIO
    {
        public static Task<string> ReadTextAsync(StorageFile file)
        {
            return Task.FromResult(File.ReadAllText(file.Path, Encoding.UTF8));
        }

        public static Task WriteTextAsync(StorageFile file, string contents)
        {
            File.WriteAllText(file.Path, contents, new UTF8Encoding(false));
            return Task.CompletedTask;
        }
    }
}

namespace Windows.Storage.Pickers
{
    public enum PickerViewMode { List, Thumbnail }
    public enum PickerLocationId { DocumentsLibrary, ComputerFolder, Desktop, Downloads, HomeGroup, MusicLibrary, PicturesLibrary, VideosLibrary }

    public sealed class FileOpenPicker
    {
        public IList<string> FileTypeFilter { get; } = new List<string>();
        public PickerViewMode ViewMode { get; set; }
        public string CommitButtonText { get; set; }
        public PickerLocationId SuggestedStartLocation { get; set; }

        /// <summary>
        /// Answers with the first file, by name, in the start location that matches the type
        /// filter, or null (a cancel) when there is none.
        /// </summary>
        public Task<StorageFile> PickSingleFileAsync()
        {
            // Every start location other than PicturesLibrary, such as Desktop or Downloads, falls
            // back to the Documents folder in this stub.
            StorageFolder folder = SuggestedStartLocation == PickerLocationId.PicturesLibrary
                ? KnownFolders.PicturesLibrary
                : new StorageFolder(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            return Task.FromResult(folder.Files().FirstOrDefault(f =>
                FileTypeFilter.Contains("*") || FileTypeFilter.Contains(Path.GetExtension(f.Name), StringComparer.OrdinalIgnoreCase)));
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : IDisposable
    {
        ulong Size { get; }
    }

    internal sealed class RandomAccessStream : IRandomAccessStream
    {
        internal RandomAccessStream(Stream stream) { Stream = stream; }
        internal Stream Stream { get; private set; }
        public ulong Size { get { return (ulong)Stream.Length; } }
        public void Dispose() { Stream.Dispose(); }
    }

    /// <summary>Reads UTF-8 text; a code unit is a byte.</summary>
    public sealed class DataReader : IDisposable
    {
        private readonly Stream stream;
        private readonly MemoryStream buffer = new MemoryStream();

        public DataReader(IRandomAccessStream inputStream)
        {
            stream = ((RandomAccessStream)inputStream).Stream;
        }

        public Task<uint> LoadAsync(uint count)
        {
            byte[] bytes = new byte[count];
            int read = 0, n;
            while (read < count && (n = stream.Read(bytes, read, (int)count - read)) > 0)
                read += n;
            long position = buffer.Position;
            buffer.Seek(0, SeekOrigin.End);
            buffer.Write(bytes, 0, read);
            buffer.Position = position;
            return Task.FromResult((uint)read);
        }

        public string ReadString(uint codeUnitCount)
        {
            byte[] bytes = new byte[codeUnitCount];
            if (buffer.Read(bytes, 0, (int)codeUnitCount) < codeUnitCount)
                throw new InvalidOperationException("The buffer holds fewer bytes than asked for.");
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// This Dispose leaves the stream open, unlike the Windows Runtime DataReader, which closes
        /// its stream on dispose unless DetachStream was called first.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Writes UTF-8 text to the stream from its start; StoreAsync commits it.</summary>
    public sealed class DataWriter : IDisposable
    {
        private readonly Stream stream;
        private readonly MemoryStream buffer = new MemoryStream();

        public DataWriter(IRandomAccessStream outputStream)
        {
            stream = ((RandomAccessStream)outputStream).Stream;
        }

        public uint WriteString(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            buffer.Write(bytes, 0, bytes.Length);
            return (uint)bytes.Length;
        }

        public Task<uint> StoreAsync()
        {
            uint length = (uint)buffer.Length;
            buffer.WriteTo(stream);
            // The stream is cut off where the written bytes end, which the Windows Runtime
            // StoreAsync does not do. So storing 3 bytes into a 10-byte file at position 0 leaves
            // a 3-byte file.
            stream.SetLength(stream.Position);
            stream.Flush();
            buffer.SetLength(0);
            return Task.FromResult(length);
        }

        /// <summary>
        /// This Dispose leaves the stream open, unlike the Windows Runtime DataWriter, which closes
        /// its stream on dispose unless DetachStream was called first.
        /// </summary>
        public void Dispose() { }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForReadAsync(this StorageFile windowsRuntimeFile)
        {
            return Task.FromResult<Stream>(new FileStream(windowsRuntimeFile.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        }
    }
}
