// Stand-in for Apple's CoreMedia framework: the members the capture code uses.
using System.Runtime.InteropServices;
using AudioToolbox;
using CoreVideo;

namespace CoreMedia;

public readonly struct CMTime
{
    public CMTime(long value, int timeScale)
    {
        Seconds = (double)value / timeScale;
    }

    public double Seconds { get; }
}

public enum CMSampleBufferError
{
    None = 0,
}

public class CMFormatDescription
{
    public AudioStreamBasicDescription? AudioStreamBasicDescription { get; init; }
}

public class CMBlockBuffer
{
    readonly byte[] m_Data;

    public CMBlockBuffer(byte[] data)
    {
        m_Data = data;
    }

    public void CopyDataBytes(nuint offset, nuint length, out byte[] destination)
    {
        destination = m_Data.AsSpan((int)offset, (int)Math.Min(length, (nuint)m_Data.Length - offset)).ToArray();
    }
}

/// <summary>
/// Either a screen frame (an image buffer) or audio (one float plane per channel).
/// </summary>
public class CMSampleBuffer : IDisposable
{
    CVPixelBuffer? m_Image;
    float[][]? m_Planes;

    public CMSampleBuffer(CVPixelBuffer image)
    {
        m_Image = image;
        NumSamples = 1;
    }

    public CMSampleBuffer(float[][] planes)
    {
        m_Planes = planes;
        NumSamples = planes[0].Length;
    }

    /// <summary>
    /// A managed buffer has no native object behind it.
    /// </summary>
    public nint Handle => IntPtr.Zero;

    public nint NumSamples { get; }

    public CMFormatDescription? GetAudioFormatDescription()
    {
        if (m_Planes == null) return null;
        return new CMFormatDescription
        {
            AudioStreamBasicDescription = new AudioStreamBasicDescription
            {
                FormatFlags = AudioFormatFlags.IsNonInterleaved,
                ChannelsPerFrame = m_Planes.Length,
            },
        };
    }

    /// <summary>
    /// Writes frames [frameOffset, frameOffset + numFrames) of channel i into buffer i's data.
    /// </summary>
    public CMSampleBufferError CopyPCMDataIntoAudioBufferList(int frameOffset, int numFrames, AudioBuffers bufferList)
    {
        for (int ch = 0; ch < Math.Min(bufferList.Count, m_Planes!.Length); ch++)
        {
            var buffer = bufferList[ch];
            int count = Math.Min(numFrames, buffer.DataByteSize / sizeof(float));
            Marshal.Copy(m_Planes[ch], frameOffset, buffer.Data, count);
        }
        return CMSampleBufferError.None;
    }

    public CVPixelBuffer? GetImageBuffer() => m_Image;

    public CMBlockBuffer? GetDataBuffer()
    {
        if (m_Planes == null) return null;
        return new CMBlockBuffer(m_Planes.SelectMany(p => p).SelectMany(BitConverter.GetBytes).ToArray());
    }

    public void Dispose()
    {
        m_Image?.Dispose();
        m_Image = null;
        m_Planes = null;
    }
}
