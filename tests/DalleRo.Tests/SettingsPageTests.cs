/*
 * The tests render the device settings pages and one effect view with bUnit and change a select or
 * slider. They then reload the settings from storage to check the choice was saved. After a change
 * of effect, they also check that the chosen effect's view is shown.
 */
using BootstrapBlazor.Components;
using Bunit;
using DalleRo.DeviceControllers;
using DalleRo.DeviceControllers.Devices.MousePad1;
using DalleRo.DeviceControllers.Devices.SkydimoPad;
using DalleRo.DeviceControllers.Lamp.BreatheColor;
using DalleRo.DeviceControllers.Lamp.HueWaveColor;
using DalleRo.DeviceControllers.Lamp.MarqueeColor;
using Microsoft.Extensions.DependencyInjection;

namespace DalleRo.Tests;

public class SettingsPageTests : BunitContext
{
    public SettingsPageTests()
    {
        Services.AddLocalization();
        Services.AddBootstrapBlazor();
        // Loose mode makes JavaScript calls from the BootstrapBlazor components return default
        // results instead of failing the render.
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    [Fact]
    public void PickingAnEffectSavesItAndShowsItsView()
    {
        var page = Render<MousePad1SettingsPage>();

        page.Find("select").Change("呼吸灯");

        // Loading from storage again checks that the change was persisted, not just shown.
        var saved = DeviceSettingsBase.Load<MousePad1Settings>("MousePad1", "1");
        Assert.Equal("呼吸灯", saved.GetSelectedLampSettings().Name);
        page.FindComponent<BreatheColorLampSettingsView>();
    }

    [Fact]
    public void SkydimoPageListsTheEffectsAndSavesThePickedOne()
    {
        var page = Render<SkydimoSettingsPage>();

        // The Skydimo page offers eight effect options.
        Assert.Equal(8, page.FindAll("option").Count);
        page.Find("select").Change("跑马灯");

        var saved = DeviceSettingsBase.Load<SkydimoPadSettings>("SkydimoPad", "1");
        Assert.Equal("跑马灯", saved.GetSelectedLampSettings().Name);
        page.FindComponent<MarqueeColorLampSettingsView>();
    }

    [Fact]
    public void MovingASliderSavesTheValue()
    {
        // The "ViewTest" key keeps this test's saved settings apart from those the pages save. The
        // effect view is rendered on its own.
        var settings = DeviceSettingsBase.Load<MousePad1Settings>("ViewTest", "1");
        var wave = settings.SupportedLampSettings.OfType<HueWaveColorLampSettings>().Single();
        var view = Render(wave.View);

        view.Find("input[type=range]").Change("5000");

        // A fresh load reads the value saved when the slider changed.
        var saved = DeviceSettingsBase.Load<MousePad1Settings>("ViewTest", "1");
        Assert.Equal(5000, saved.SupportedLampSettings.OfType<HueWaveColorLampSettings>().Single().Rate);
    }
}
