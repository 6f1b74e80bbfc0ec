using System.Diagnostics;

namespace DalleRo.Tests;

static class PadFrames
{
    /// <summary>
    /// The first frame the pad receives within 3 s that matches.
    /// </summary>
    public static byte[] Next(this PadDevice.PadDevice pad, Func<byte[], bool>? match = null)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed < TimeSpan.FromSeconds(3))
        {
            if (pad.Frames.TryTake(out var frame, 100) && (match == null || match(frame))) return frame;
        }
        throw new TimeoutException("no such frame reached the pad");
    }

    /// <summary>
    /// Each lamp's colour as R, G, B.
    /// </summary>
    public static (byte R, byte G, byte B)[] Lamps(this byte[] frame) =>
        frame.Skip(6).Chunk(3).Select(c => (c[0], c[1], c[2])).ToArray();

    public static bool Wait(Func<bool> condition, double seconds = 3)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed > TimeSpan.FromSeconds(seconds)) return false;
            Thread.Sleep(20);
        }
        return true;
    }
}
