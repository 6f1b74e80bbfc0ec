// Stand-in for a mouse pad on a USB serial port: a pseudo-terminal linked at the pad's port path,
// answering the MousePad1 handshake and collecting the lamp frames it receives.
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace PadDevice;

public sealed class PadDevice : IDisposable
{
    public const int LampCount = 18;
    static readonly byte[] Ping = "PINGZT"u8.ToArray();
    static readonly byte[] Reply = [0x01, 0x4D, 0x53, 0x44, 0x31, 0x01];
    static readonly byte[][] Headers = [[0x4D, 0x53, 0x44, 0x31, 0x01, 0x00], [0x41, 0x64, 0x61, 0x00, 0x00, 0x12]];
    const int FrameLength = 6 + LampCount * 3;

    readonly string m_LinkPath;
    readonly bool m_Silent;
    readonly int m_Master;
    readonly int m_Terminal;
    readonly Thread m_Reader;
    volatile bool m_Open = true;

    /// <summary>
    /// Each frame received: the six header bytes, then three bytes a lamp.
    /// </summary>
    public BlockingCollection<byte[]> Frames { get; } = new();

    /// <param name="linkPath">where the terminal is linked, e.g. /dev/cu.usbserial-pad</param>
    /// <param name="silent">a pad that never answers the handshake</param>
    public PadDevice(string linkPath, bool silent = false)
    {
        m_LinkPath = linkPath;
        m_Silent = silent;
        m_Master = posix_openpt(O_RDWR | O_NOCTTY);
        if (m_Master < 0 || grantpt(m_Master) != 0 || unlockpt(m_Master) != 0)
            throw new IOException("no pseudo-terminal: " + Marshal.GetLastPInvokeErrorMessage());
        var terminalPath = Marshal.PtrToStringAnsi(ptsname(m_Master))!;

        // Our own hold on the terminal, so that the program closing the port does not cut it.
        m_Terminal = open(terminalPath, O_RDWR | O_NOCTTY);
        var settings = new byte[256];
        tcgetattr(m_Terminal, settings);
        cfmakeraw(settings);
        tcsetattr(m_Terminal, 0, settings);

        File.Delete(linkPath);
        File.CreateSymbolicLink(linkPath, terminalPath);
        m_Reader = new Thread(Read) { IsBackground = true, Name = "PadDevice" };
        m_Reader.Start();
    }

    void Read()
    {
        var received = new List<byte>();
        var chunk = new byte[4096];
        var poll = new PollFd { Fd = m_Master, Events = POLLIN };
        while (m_Open)
        {
            if (Poll(ref poll, 1, 100) <= 0 || (poll.REvents & POLLIN) == 0)
            {
                continue;
            }
            int count = read(m_Master, chunk, chunk.Length);
            if (count <= 0) continue;
            received.AddRange(chunk.AsSpan(0, count));

            while (received.Count >= Ping.Length)
            {
                if (received.Take(Ping.Length).SequenceEqual(Ping))
                {
                    if (!m_Silent) write(m_Master, Reply, Reply.Length);
                    received.RemoveRange(0, Ping.Length);
                }
                else if (Headers.Any(h => received.Take(h.Length).SequenceEqual(h)))
                {
                    if (received.Count < FrameLength) break;
                    Frames.Add(received.Take(FrameLength).ToArray());
                    received.RemoveRange(0, FrameLength);
                }
                else
                {
                    received.RemoveAt(0);
                }
            }
        }
    }

    /// <summary>
    /// The pad goes away: the program's next write to the port fails.
    /// </summary>
    public void Dispose()
    {
        m_Open = false;
        m_Reader.Join();
        close(m_Terminal);
        close(m_Master);
        File.Delete(m_LinkPath);
    }

    /// <summary>
    /// "4D 53 44 31 01 00 #FF0000 #FF0000 ..."
    /// </summary>
    public static string Describe(byte[] frame) =>
        string.Join(' ', frame.Take(6).Select(b => b.ToString("X2")).Concat(frame.Skip(6).Chunk(3).Select(c => "#" + Convert.ToHexString(c))));

    const int O_RDWR = 2, O_NOCTTY = 0x100;
    const short POLLIN = 1;

    [StructLayout(LayoutKind.Sequential)]
    struct PollFd
    {
        public int Fd;
        public short Events;
        public short REvents;
    }

    [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
    [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
    [DllImport("libc")] static extern int tcsetattr(int fd, int when, byte[] termios);
    [DllImport("libc", EntryPoint = "poll")] static extern int Poll(ref PollFd fds, int count, int timeout);
    [DllImport("libc")] static extern int read(int fd, byte[] buffer, int count);
    [DllImport("libc")] static extern int write(int fd, byte[] buffer, int count);
    [DllImport("libc")] static extern int close(int fd);
}
