// The pad stand-in as a program: PadDevice PATH [--silent]
using var pad = new PadDevice.PadDevice(args[0], args.Contains("--silent"));
Console.WriteLine($"pad at {args[0]}" + (args.Contains("--silent") ? " (silent)" : ""));
foreach (var frame in pad.Frames.GetConsumingEnumerable())
{
    Console.WriteLine(PadDevice.PadDevice.Describe(frame));
}
