// Stand-in for Apple's AudioToolbox framework: the members the capture code uses.
namespace AudioToolbox;

[Flags]
public enum AudioFormatFlags
{
    IsNonInterleaved = 1 << 5,
}

public struct AudioStreamBasicDescription
{
    public AudioFormatFlags FormatFlags;
    public int ChannelsPerFrame;
}

public struct AudioBuffer
{
    public int NumberChannels;
    public int DataByteSize;
    public IntPtr Data;
}

/// <summary>
/// A list of buffers whose data pointers the caller sets; a copy writes through them.
/// </summary>
public class AudioBuffers : IDisposable
{
    readonly AudioBuffer[] m_Buffers;

    public AudioBuffers(int count)
    {
        m_Buffers = new AudioBuffer[count];
    }

    public int Count => m_Buffers.Length;

    public AudioBuffer this[int index]
    {
        get => m_Buffers[index];
        set => m_Buffers[index] = value;
    }

    public void SetData(int index, IntPtr data, int dataByteSize)
    {
        m_Buffers[index].Data = data;
        m_Buffers[index].DataByteSize = dataByteSize;
    }

    public void Dispose()
    {
    }
}
