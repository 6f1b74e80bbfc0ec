// Stand-in for Apple's CoreVideo framework: the members the capture code uses.
namespace CoreVideo;

public enum CVPixelFormatType
{
    CV32BGRA = 0x42475241,
}

public enum CVPixelBufferLock
{
    None = 0,
    ReadOnly = 1,
}

/// <summary>
/// A picture of Width × Height pixels in BGRA order, over a pinned array it owns.
/// </summary>
public class CVPixelBuffer : IDisposable
{
    byte[]? m_Pixels;

    public CVPixelBuffer(int width, int height)
    {
        Width = width;
        Height = height;
        m_Pixels = GC.AllocateArray<byte>(width * height * 4, pinned: true);
    }

    public nint Width { get; }
    public nint Height { get; }
    public nint BytesPerRow => Width * 4;
    public CVPixelFormatType PixelFormatType => CVPixelFormatType.CV32BGRA;
    public Span<byte> Pixels => m_Pixels;
    public nint BaseAddress => m_Pixels == null ? IntPtr.Zero : System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement(m_Pixels, 0);

    /// <summary>
    /// The pixels are always in reach here, so locking has nothing to do.
    /// </summary>
    public void Lock(CVPixelBufferLock lockFlags)
    {
    }

    public void Unlock(CVPixelBufferLock lockFlags)
    {
    }

    public void Dispose()
    {
        m_Pixels = null;
    }
}
