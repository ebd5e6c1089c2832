// Stand-in for Windows.Storage, Windows.ApplicationModel.Package and Windows.Storage.Streams:
// the install location is the program's folder, and streams and buffers live in memory.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current { get; } = new Package();
        public Windows.Storage.StorageFolder InstalledLocation { get; } = new Windows.Storage.StorageFolder(AppContext.BaseDirectory);
    }
}

namespace Windows.Storage
{
    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }
        public string Path { get; }

        /// <summary>Fails with FileNotFoundException for a missing file.</summary>
        public Task<StorageFile> GetFileAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            return File.Exists(path) ? Task.FromResult(new StorageFile(path)) : Task.FromException<StorageFile>(new FileNotFoundException(name));
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = path; }
        public string Path { get; }
    }

    public static class FileIO
    {
        public static Task<string> ReadTextAsync(StorageFile file) => File.ReadAllTextAsync(file.Path);
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    internal sealed class ArrayBuffer : IBuffer
    {
        internal ArrayBuffer(byte[] data) { Data = data; }
        internal byte[] Data { get; }
        public uint Length => (uint) Data.Length;
    }

    public sealed class InMemoryRandomAccessStream : IDisposable
    {
        internal MemoryStream Data { get; } = new MemoryStream();

        /// <summary>The stream itself, written from the position given.</summary>
        public InMemoryRandomAccessStream GetOutputStreamAt(ulong position)
        {
            // Moves the stream's own position, where the platform leaves it alone and gives back a
            // separate output stream.
            Data.Position = (long) position;
            return this;
        }

        public void Dispose() => Data.Dispose();
    }

    public sealed class DataWriter : IDisposable
    {
        private readonly InMemoryRandomAccessStream stream;
        private readonly MemoryStream buffered = new MemoryStream();

        public DataWriter(InMemoryRandomAccessStream stream) { this.stream = stream; }

        public void WriteBytes(byte[] value) => buffered.Write(value, 0, value.Length);

        /// <summary>Commits the buffered bytes to the stream.</summary>
        public Task<uint> StoreAsync()
        {
            var length = (uint) buffered.Length;
            buffered.WriteTo(stream.Data);
            buffered.SetLength(0);
            return Task.FromResult(length);
        }

        /// <summary>
        /// Leaves the stream open, where the platform's DataWriter closes its stream on Dispose
        /// unless DetachStream was called first.
        /// </summary>
        public void Dispose() => buffered.Dispose();
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    /// <summary>
    /// ToArray here accepts only buffers made by AsBuffer, and any other IBuffer fails the cast,
    /// while the platform's method reads any buffer.
    /// </summary>
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source) => new ArrayBuffer(source);

        /// <summary>A copy of the buffer's bytes.</summary>
        public static byte[] ToArray(this IBuffer source) => (byte[]) ((ArrayBuffer) source).Data.Clone();
    }
}
