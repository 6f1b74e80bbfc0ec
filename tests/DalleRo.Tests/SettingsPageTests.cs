using BootstrapBlazor.Components;
using Bunit;
using DalleRo.DeviceControllers;
using DalleRo.DeviceControllers.Devices.MousePad1;
using DalleRo.DeviceControllers.Lamp.BreatheColor;
using DalleRo.DeviceControllers.Lamp.HueWaveColor;
using Microsoft.Extensions.DependencyInjection;

namespace DalleRo.Tests;

public class SettingsPageTests : BunitContext
{
    public SettingsPageTests()
    {
        Services.AddLocalization();
        Services.AddBootstrapBlazor();
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    [Fact]
    public void PickingAnEffectSavesItAndShowsItsView()
    {
        var page = Render<MousePad1SettingsPage>();

        page.Find("select").Change("呼吸灯");

        var saved = DeviceSettingsBase.Load<MousePad1Settings>("MousePad1", "1");
        Assert.Equal("呼吸灯", saved.GetSelectedLampSettings().Name);
        page.FindComponent<BreatheColorLampSettingsView>();
    }

    [Fact]
    public void MovingASliderSavesTheValue()
    {
        var settings = DeviceSettingsBase.Load<MousePad1Settings>("ViewTest", "1");
        var wave = settings.SupportedLampSettings.OfType<HueWaveColorLampSettings>().Single();
        var view = Render(wave.View);

        view.Find("input[type=range]").Change("5000");

        var saved = DeviceSettingsBase.Load<MousePad1Settings>("ViewTest", "1");
        Assert.Equal(5000, saved.SupportedLampSettings.OfType<HueWaveColorLampSettings>().Single().Rate);
    }
}
