using System.Diagnostics;
using DalleRo.DeviceControllers;

namespace DalleRo.Tests;

static class PadFrames
{
    /// <summary>
    /// A pad stand-in at portName and a MousePad1 controller that has handshaken with it.
    /// </summary>
    public static async Task<(PadDevice.PadDevice Pad, MousePad1Controller Controller)> Connect(string portName)
    {
        var pad = new PadDevice.PadDevice(portName);
        var controller = new MousePad1Controller();
        Assert.True(await controller.OnHandshakePort(portName));
        return (pad, controller);
    }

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

    public static bool Near(this (byte R, byte G, byte B) lamp, int r, int g, int b) =>
        Math.Abs(lamp.R - r) <= 1 && Math.Abs(lamp.G - g) <= 1 && Math.Abs(lamp.B - b) <= 1;
}
