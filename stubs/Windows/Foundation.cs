// Stand-in for the Windows Runtime projection (Windows.Foundation, Windows.Storage.Streams,
// System.Runtime.InteropServices.WindowsRuntime, System.IO stream extensions): the members the
// app's *Win.cs files call. The real projection builds only for a Windows target.
namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Storage.Streams
{
    /// <summary>A block of bytes.</summary>
    public interface IBuffer
    {
        byte[] Bytes { get; }
    }

    public interface IInputStream : IDisposable
    {
        System.IO.Stream Stream { get; }
    }

    public interface IOutputStream : IDisposable
    {
        System.IO.Stream Stream { get; }
    }

    internal class ByteBuffer(byte[] bytes) : IBuffer
    {
        public byte[] Bytes { get; } = bytes;
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    using global::Windows.Storage.Streams;

    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source) => new ByteBuffer((byte[])source.Clone());

        public static byte[] ToArray(this IBuffer source) => (byte[])source.Bytes.Clone();
    }
}

namespace System.IO
{
    using global::Windows.Storage.Streams;

    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForRead(this IInputStream stream) => stream.Stream;

        public static Stream AsStreamForWrite(this IOutputStream stream) => stream.Stream;
    }
}
