using DalleRo.DeviceControllers.Lamp.MusicColor;
using NAudio.Wave;

namespace DalleRo.Tests;

/// <summary>
/// The sampling effects on a connected pad, fed by the capture stand-in's picture and sound.
/// </summary>
public class CaptureTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets its own folder and port path.
    /// </summary>
    readonly DirectoryInfo m_Folder = Directory.CreateTempSubdirectory("capture");
    string PortName => Path.Combine(m_Folder.FullName, "cu.usbserial-pad");

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("MACHOST_SCREEN_PPM", null);
        Environment.SetEnvironmentVariable("MACHOST_AUDIO_WAV", null);
    }

    /// <summary>
    /// A 20 × 20 grey picture whose centre 10 × 10 is the given colour.
    /// </summary>
    string Picture(byte r, byte g, byte b)
    {
        var path = Path.Combine(m_Folder.FullName, $"{r}-{g}-{b}.ppm");
        var pixels = new byte[20 * 20 * 3];
        for (int i = 0; i < 400; i++)
        {
            // i / 20 is the row and i % 20 the column, so rows and columns 5 to 14 make up the 10
            // × 10 centre.
            bool centre = i / 20 is >= 5 and < 15 && i % 20 is >= 5 and < 15;
            pixels[i * 3] = centre ? r : (byte)128;
            pixels[i * 3 + 1] = centre ? g : (byte)128;
            pixels[i * 3 + 2] = centre ? b : (byte)128;
        }
        // A P6 header with width, height and a maximum of 255, followed by the raw RGB rows.
        File.WriteAllBytes(path, [.. "P6\n20 20\n255\n"u8, .. pixels]);
        return path;
    }

    /// <summary>
    /// One second of a stereo tone at 48 kHz.
    /// </summary>
    string Tone(double hz)
    {
        var path = Path.Combine(m_Folder.FullName, $"{hz}.wav");
        using var writer = new WaveFileWriter(path, WaveFormat.CreateIeeeFloatWaveFormat(48000, 2));
        for (int i = 0; i < 48000; i++)
        {
            var sample = (float)(0.5 * Math.Sin(2 * Math.PI * hz * i / 48000));
            writer.WriteSamples([sample, sample], 0, 2);
        }
        return path;
    }

    [Fact]
    public async Task ScreenColourIsThePicturesCentreAtTheSavedBrightness()
    {
        var (pad, controller) = await PadFrames.Connect(PortName);
        using (pad) using (controller)
        {
            Environment.SetEnvironmentVariable("MACHOST_SCREEN_PPM", Picture(0, 200, 100));
            controller.ChangeLampController("屏幕采样");
            // The expected values are the centre colour scaled by 0.8, so 200 becomes 160 and 100
            // becomes 80. The grey border shows in no lamp.
            pad.Next(f => f.Lamps().All(l => l.Near(0, 160, 80)));

            Environment.SetEnvironmentVariable("MACHOST_SCREEN_PPM", Picture(255, 0, 0));
            // The same 0.8 scale turns 255 into 204.
            pad.Next(f => f.Lamps().All(l => l.Near(204, 0, 0)));
            controller.ChangeLampController("固定");
        }
    }

    [Fact]
    public async Task AudioBandsStayTheBackgroundInSilenceAndTakeTheBandColourOfATone()
    {
        var (pad, controller) = await PadFrames.Connect(PortName);
        using (pad) using (controller)
        {
            ((MusicColorLampSettings)controller.Settings.SelectLamp("音频采样")).BackgroundHexColor = "#FFFFFF";
            controller.ChangeLampController("音频采样");
            pad.Next(f => f.Lamps().All(l => l.Near(255, 255, 255)));

            Environment.SetEnvironmentVariable("MACHOST_AUDIO_WAV", Tone(3000));
            // Unlike the screen effect, these expected colours carry no 0.8 scale: full white in
            // silence and full red for the tone.
            pad.Next(f => f.Lamps().All(l => l.Near(255, 0, 0)));
            controller.ChangeLampController("固定");
        }
    }

    [Fact]
    public async Task AudioLevelLightsLampsInTheHuesOfTheirPlaces()
    {
        var (pad, controller) = await PadFrames.Connect(PortName);
        using (pad) using (controller)
        {
            ((MusicSingleFrequencyColorLampSettings)controller.Settings.SelectLamp("音频采样(活跃)")).BackgroundHexColor = "#FFFFFF";
            controller.ChangeLampController("音频采样(活跃)");
            // This effect's white background comes out at 204, which is 255 × 0.8.
            pad.Next(f => f.Lamps().All(l => l.Near(204, 204, 204)));

            Environment.SetEnvironmentVariable("MACHOST_AUDIO_WAV", Tone(1000));
            // Only three lamps are checked: the first red, the seventh green and the last still on
            // the background.
            pad.Next(f => f.Lamps()[0].Near(204, 0, 0) && f.Lamps()[6].Near(0, 204, 0) && f.Lamps()[17].Near(204, 204, 204));
            controller.ChangeLampController("固定");
        }
    }
}
