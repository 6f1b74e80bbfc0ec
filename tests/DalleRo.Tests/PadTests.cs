using Bunit;
using DalleRo.Components.Pages;
using DalleRo.DeviceControllers;
using DalleRo.DeviceControllers.Base;
using DalleRo.DeviceControllers.Lamp.BreatheColor;
using DalleRo.DeviceControllers.Lamp.HueLoopColor;
using DalleRo.DeviceControllers.Lamp.MarqueeColor;
using DalleRo.DeviceControllers.Lamp.SingleColor;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Graphics;

namespace DalleRo.Tests;

public class PadTests : BunitContext
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own temporary folder and
    /// port path.
    /// </summary>
    readonly string m_PortName = Path.Combine(Directory.CreateTempSubdirectory("pad").FullName, "cu.usbserial-pad");

    [Fact]
    public async Task HandshakeConnectsThePadAndTheEffectStreamsFrames()
    {
        using var pad = new PadDevice.PadDevice(m_PortName);
        using var controller = new MousePad1Controller();

        Assert.True(await controller.OnHandshakePort(m_PortName));

        Assert.Equal(ConnectState.Connected, controller.ConnectState);
        var frame = pad.Next();
        // The MousePad1 header is fixed. It is followed by 54 lamp bytes, which is 18 lamps of
        // three bytes each.
        Assert.Equal([0x4D, 0x53, 0x44, 0x31, 0x01, 0x00], frame.Take(6));
        Assert.Equal(6 + 54, frame.Length);
    }

    [Fact]
    public async Task APadThatNeverAnswersIsRefusedAfterASecond()
    {
        // A silent pad receives frames but never replies to the handshake.
        using var pad = new PadDevice.PadDevice(m_PortName, silent: true);
        using var controller = new MousePad1Controller();
        var clock = System.Diagnostics.Stopwatch.StartNew();

        Assert.False(await controller.OnHandshakePort(m_PortName));

        // The handshake gives up after about a second. The 0.9–2 s window allows for scheduling
        // slack.
        Assert.InRange(clock.ElapsedMilliseconds, 900, 2000);
        Assert.Equal(ConnectState.None, controller.ConnectState);
    }

    /// <summary>
    /// Its handling of received bytes fails, as a read that times out does.
    /// </summary>
    class FailingReceive : MousePad1UsbService
    {
        /// <summary>
        /// Every received reply fails, so the handshake can never see an answer.
        /// </summary>
        protected override void OnReceivePortBytes(Span<byte> data) => throw new TimeoutException();
    }

    [Fact]
    public async Task AReceiveErrorIsOnlyLoggedAndThePortStillSends()
    {
        using var pad = new PadDevice.PadDevice(m_PortName);
        using var service = new FailingReceive();

        // The handshake fails because the reply is never handled. The port stays usable for
        // sending.
        Assert.False(await service.OnHandshake(m_PortName));
        // The 54 zero bytes still reach the pad, framed with the six-byte header.
        service.SendData(new byte[54]);

        Assert.Equal(6 + 54, pad.Next().Length);
    }

    [Fact]
    public async Task AConnectedPadShowsItsCardUntilItGoesAway()
    {
        Services.AddLocalization();
        var home = Render<Home>();
        var pad = new PadDevice.PadDevice(m_PortName);
        // The controller is the one DeviceRunnerJobs created at module start. It is not created or
        // disposed here.
        var controller = DeviceRunnerJobs.Find<MousePad1Controller>();
        Assert.True(await controller.OnHandshakePort(m_PortName));
        // Refreshing lets the page notice the newly connected controller and render its card.
        DeviceRunnerJobs.RefreshDevice(controller);

        home.WaitForAssertion(() => Assert.Equal("MousePad1SettingsPage", home.Find("a.device-card").GetAttribute("href")));

        // Removing the pad should drop the controller back to None. The wait allows up to 10 s for
        // the card to disappear.
        pad.Dispose();
        home.WaitForAssertion(() =>
        {
            Assert.Equal(ConnectState.None, controller.ConnectState);
            Assert.Empty(home.FindAll("a.device-card"));
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task SkydimoPadIsAcceptedOnlyOnItsPort()
    {
        using var elsewhere = new PadDevice.PadDevice(m_PortName, silent: true);
        using var pad = new PadDevice.PadDevice("/dev/cu.usbserial-1120", silent: true);
        using var controller = new SkydimoPadController();

        Assert.False(await controller.OnHandshakePort(m_PortName));
        // The service's port is closed between the two handshake attempts.
        controller.UsbService.ClosePort();
        Assert.True(await controller.OnHandshakePort("/dev/cu.usbserial-1120"));

        // The Skydimo frame header differs from the MousePad1 one.
        Assert.Equal([0x41, 0x64, 0x61, 0x00, 0x00, 0x12], pad.Next().Take(6));
    }

    [Fact]
    public async Task SingleColourLightsEveryLampInTheSavedColour()
    {
        var (pad, controller) = await PadFrames.Connect(m_PortName);
        using (pad) using (controller)
        {
            controller.ChangeLampController("固定");
            var settings = (SingleColorLampSettings)controller.Settings.GetSelectedLampSettings();
            // The colour is changed after the effect is running. The frame wait checks that the
            // running effect picks up the change.
            settings.HexColor = "#12AB34";

            pad.Next(f => f.Lamps().All(l => l == (0x12, 0xAB, 0x34)));
        }
    }

    [Fact]
    public async Task BreathDimsAndBrightensInTheSameHue()
    {
        var (pad, controller) = await PadFrames.Connect(m_PortName);
        using (pad) using (controller)
        {
            // The settings are set before the effect is selected, so it starts at rate 500.
            var settings = (BreatheColorLampSettings)controller.Settings.SelectLamp("呼吸灯");
            settings.HexColor = "#FF8000";
            settings.Rate = 500;
            controller.ChangeLampController("呼吸灯");

            pad.Next(f => f.Lamps()[0].R > 240);
            // Waiting for bright, then dim, then bright again shows a full cycle.
            var dim = pad.Next(f => f.Lamps()[0].R is > 20 and < 100);
            pad.Next(f => f.Lamps()[0].R > 240);
            // In #FF8000 green is about half of red. Dimming keeps that ratio, so a red of 60
            // needs a green from 29 to 31.
            Assert.All(dim.Lamps(), l => Assert.InRange(l.G, l.R / 2 - 1, l.R / 2 + 1));
            Assert.All(dim.Lamps(), l => Assert.Equal(0, l.B));
        }
    }

    [Fact]
    public async Task HueWaveSpreadsTheLampsAroundTheHueWheel()
    {
        var (pad, controller) = await PadFrames.Connect(m_PortName);
        using (pad) using (controller)
        {
            controller.ChangeLampController("彩色波纹");

            // The wait is for a frame where all 18 lamps differ. GetHue gives a value from 0 to 1;
            // times 6, truncated, then %6 folds a hue of 1.0 back to sextant 0. For example, a hue
            // of 0.5 falls in sextant 3.
            var sextants = pad.Next(f => f.Lamps().Distinct().Count() == 18).Lamps()
                .Select(l => (int)(Color.FromRgb(l.R, l.G, l.B).GetHue() * 6) % 6).Distinct();
            Assert.Equal(6, sextants.Count());
        }
    }

    [Fact]
    public async Task HueLoopGivesAllLampsOneHueThatMovesOn()
    {
        var (pad, controller) = await PadFrames.Connect(m_PortName);
        using (pad) using (controller)
        {
            ((HueLoopColorLampSettings)controller.Settings.SelectLamp("彩色循环")).Rate = 1000;
            controller.ChangeLampController("彩色循环");

            var first = pad.Next(f => f.Lamps().Distinct().Count() == 1).Lamps()[0];
            // The next single-colour frame must show a different colour, proving the shared hue
            // moved.
            pad.Next(f => f.Lamps().Distinct().Count() == 1 && f.Lamps()[0] != first);
        }
    }

    [Fact]
    public async Task MarqueeMovesALitGroupAlong()
    {
        var (pad, controller) = await PadFrames.Connect(m_PortName);
        using (pad) using (controller)
        {
            ((MarqueeColorLampSettings)controller.Settings.SelectLamp("跑马灯")).Rate = 500;
            controller.ChangeLampController("跑马灯");

            // Lamps are judged lit by their red value alone.
            int FirstLit(byte[] f) => Array.FindIndex(f.Lamps(), l => l.R > 0);
            // The first partly lit frame fixes where the group starts. A later frame with a
            // different start shows movement.
            var first = FirstLit(pad.Next(f => f.Lamps().Count(l => l.R > 0) is > 0 and < 18));
            pad.Next(f => f.Lamps().Count(l => l.R > 0) is > 0 and < 18 && FirstLit(f) != first);

            // A pass takes about 0.5 s at this rate; the group keeps its size across the wrap.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // Each Next call returns the next frame, so every frame in the 1.5 s window is
            // counted.
            while (clock.ElapsedMilliseconds < 1500)
                Assert.InRange(pad.Next().Lamps().Count(l => l.R > 0), 5, 6);
        }
    }
}
