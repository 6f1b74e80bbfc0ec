// Stand-in for Apple's ScreenCaptureKit: one "display" whose frames come from a binary PPM (P6)
// picture named by MACHOST_SCREEN_PPM (black when unset), and "system audio" read in a loop from
// the WAV file named by MACHOST_AUDIO_WAV (silence when unset); both follow their variable live.
using System.Diagnostics;
using System.Text;
using CoreFoundation;
using CoreMedia;
using CoreVideo;
using Foundation;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace ScreenCaptureKit;

public enum SCStreamOutputType
{
    Screen,
    Audio,
    Microphone,
}

public enum SCContentFilterOption
{
    Exclude,
}

public interface ISCStreamOutput
{
    void DidOutputSampleBuffer(SCStream stream, CMSampleBuffer sampleBuffer, SCStreamOutputType type);
}

public interface ISCStreamDelegate
{
    void DidStop(SCStream stream, NSError error);
}

public class SCDisplay
{
}

public class SCShareableContent
{
    public SCDisplay[] Displays { get; } = [new SCDisplay()];

    /// <summary>
    /// This stub always lists exactly one display, unlike ScreenCaptureKit, which lists the
    /// displays actually connected.
    /// </summary>
    public static Task<SCShareableContent> GetShareableContentAsync() => Task.FromResult(new SCShareableContent());
}

public class SCContentFilter
{
    /// <summary>
    /// Every argument is ignored here, whereas in ScreenCaptureKit the display, applications,
    /// windows and option decide what is captured.
    /// </summary>
    public SCContentFilter(SCDisplay display, object[] applications, object[] exceptingWindows, SCContentFilterOption option)
    {
    }
}

public class SCStreamConfiguration
{
    public bool CapturesAudio { get; set; }
    public bool ExcludesCurrentProcessAudio { get; set; }
    public int SampleRate { get; set; }
    public int ChannelCount { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public int QueueDepth { get; set; }
    public CMTime MinimumFrameInterval { get; set; }
    public bool ShowsCursor { get; set; }
    public CVPixelFormatType PixelFormat { get; set; }
}

/// <summary>
/// Delivers, on a thread of its own from StartCapture to StopCapture, a screen frame every
/// MinimumFrameInterval and audio buffers of 1024 frames in real time.
/// </summary>
public class SCStream : NSObject
{
    const int FramesPerBuffer = 1024;
    readonly SCStreamConfiguration m_Configuration;
    readonly ISCStreamDelegate? m_Delegate;
    readonly Dictionary<SCStreamOutputType, ISCStreamOutput> m_Outputs = new();
    volatile bool m_Running;

    public SCStream(SCContentFilter filter, SCStreamConfiguration configuration, ISCStreamDelegate? streamDelegate)
    {
        m_Configuration = configuration;
        m_Delegate = streamDelegate;
    }

    /// <summary>
    /// The queue is ignored and adding always succeeds, whereas ScreenCaptureKit calls the output
    /// on the queue it is given. This stub keeps one output per type, so a later add of the same
    /// type replaces the earlier one.
    /// </summary>
    public bool AddStreamOutput(ISCStreamOutput output, SCStreamOutputType type, DispatchQueue? queue, out NSError? error)
    {
        error = null;
        lock (m_Outputs) m_Outputs[type] = output;
        return true;
    }

    public bool RemoveStreamOutput(ISCStreamOutput output, SCStreamOutputType type, out NSError? error)
    {
        error = null;
        // Removal goes by type alone, and the output passed in is not checked.
        lock (m_Outputs) return m_Outputs.Remove(type);
    }

    public void StartCapture(Action<NSError?> completionHandler)
    {
        m_Running = true;
        new Thread(Deliver) { IsBackground = true, Name = "SCStream" }.Start();
        completionHandler(null);
    }

    public void StopCapture(Action<NSError?> completionHandler)
    {
        m_Running = false;
        completionHandler(null);
    }

    /// <summary>
    /// Screen frames and audio are both sent whether or not CapturesAudio is set, and ShowsCursor,
    /// QueueDepth, PixelFormat and ExcludesCurrentProcessAudio are never read. In ScreenCaptureKit,
    /// audio comes only when CapturesAudio is true.
    /// </summary>
    void Deliver()
    {
        try
        {
            WavLoop? audio = null;
            var clock = Stopwatch.StartNew();
            double nextScreen = 0, nextAudio = 0;
            while (m_Running)
            {
                if (clock.Elapsed.TotalSeconds >= nextScreen)
                {
                    Output(SCStreamOutputType.Screen, new CMSampleBuffer(ReadPicture(Environment.GetEnvironmentVariable("MACHOST_SCREEN_PPM"), m_Configuration.Width, m_Configuration.Height)));
                    nextScreen += m_Configuration.MinimumFrameInterval.Seconds;
                }
                if (clock.Elapsed.TotalSeconds >= nextAudio)
                {
                    var path = Environment.GetEnvironmentVariable("MACHOST_AUDIO_WAV");
                    if (audio == null || audio.Path != path)
                    {
                        audio?.Dispose();
                        audio = new WavLoop(path, m_Configuration.SampleRate, m_Configuration.ChannelCount);
                    }
                    Output(SCStreamOutputType.Audio, new CMSampleBuffer(audio.Read(FramesPerBuffer)));
                    nextAudio += (double)FramesPerBuffer / m_Configuration.SampleRate;
                }
                var wait = Math.Min(nextScreen, nextAudio) - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            audio?.Dispose();
        }
        catch (Exception e)
        {
            m_Running = false;
            m_Delegate?.DidStop(this, new NSError(e.Message));
        }
    }

    void Output(SCStreamOutputType type, CMSampleBuffer buffer)
    {
        ISCStreamOutput? output;
        lock (m_Outputs) m_Outputs.TryGetValue(type, out output);
        if (output == null) buffer.Dispose();
        else output.DidOutputSampleBuffer(this, buffer, type);
    }

    /// <summary>
    /// The picture scaled nearest-neighbour to width × height, as BGRA.
    /// </summary>
    static CVPixelBuffer ReadPicture(string? path, int width, int height)
    {
        var frame = new CVPixelBuffer(width, height);
        if (string.IsNullOrEmpty(path)) return frame;

        var data = File.ReadAllBytes(path);
        int pos = 0;
        string Token()
        {
            while (char.IsWhiteSpace((char)data[pos]) || data[pos] == '#')
            {
                if (data[pos] == '#') while (data[pos] != '\n') pos++;
                else pos++;
            }
            int start = pos;
            while (!char.IsWhiteSpace((char)data[pos])) pos++;
            return Encoding.ASCII.GetString(data, start, pos - start);
        }
        if (Token() != "P6") throw new InvalidDataException(path + " is not a binary PPM (P6)");
        int pictureWidth = int.Parse(Token()), pictureHeight = int.Parse(Token());
        Token();
        int rgb = pos + 1;

        var pixels = frame.Pixels;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int from = rgb + ((y * pictureHeight / height) * pictureWidth + x * pictureWidth / width) * 3;
                int to = (y * width + x) * 4;
                pixels[to] = data[from + 2];
                pixels[to + 1] = data[from + 1];
                pixels[to + 2] = data[from];
                pixels[to + 3] = 255;
            }
        }
        return frame;
    }

    /// <summary>
    /// The WAV file's samples at the stream's rate and channel count, read round and round.
    /// </summary>
    sealed class WavLoop : IDisposable
    {
        readonly WaveFileReader? m_Reader;
        readonly ISampleProvider? m_Samples;
        readonly int m_Channels;

        public string? Path { get; }

        public WavLoop(string? path, int sampleRate, int channels)
        {
            Path = path;
            m_Channels = channels;
            if (string.IsNullOrEmpty(path)) return;
            m_Reader = new WaveFileReader(path);
            var samples = m_Reader.ToSampleProvider();
            m_Samples = samples.WaveFormat.SampleRate == sampleRate ? samples : new WdlResamplingSampleProvider(samples, sampleRate);
        }

        public float[][] Read(int frames)
        {
            var planes = Enumerable.Range(0, m_Channels).Select(_ => new float[frames]).ToArray();
            if (m_Reader == null || m_Samples == null) return planes;

            int fileChannels = m_Samples.WaveFormat.Channels;
            var interleaved = new float[frames * fileChannels];
            for (int read = 0; read < interleaved.Length && m_Reader.Length > 0;)
            {
                int count = m_Samples.Read(interleaved.AsSpan(read));
                if (count == 0) m_Reader.Position = 0;
                read += count;
            }
            for (int f = 0; f < frames; f++)
            {
                for (int ch = 0; ch < m_Channels; ch++)
                {
                    planes[ch][f] = interleaved[f * fileChannels + ch % fileChannels];
                }
            }
            return planes;
        }

        public void Dispose()
        {
            m_Reader?.Dispose();
        }
    }
}
