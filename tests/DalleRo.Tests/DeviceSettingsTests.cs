/*
 * Checks that a value set on the breathe effect of one loaded MousePad1Settings shows up in a
 * fresh Load of the same name and version, along with its selection and all eight effects. Version
 * "2" uses a separate file, and there an unknown effect name throws.
 */
using DalleRo.DeviceControllers;
using DalleRo.DeviceControllers.Lamp.BreatheColor;

namespace DalleRo.Tests;

public class DeviceSettingsTests
{
    [Fact]
    public void SelectedEffectAndItsValuesLoadBackFromTheFile()
    {
        var settings = DeviceSettingsBase.Load<MousePad1Settings>("SettingsTest", "1");
        var breathe = (BreatheColorLampSettings)settings.SelectLamp("呼吸灯");
        breathe.Rate = 1230;

        var loaded = DeviceSettingsBase.Load<MousePad1Settings>("SettingsTest", "1");

        var selected = Assert.IsType<BreatheColorLampSettings>(loaded.GetSelectedLampSettings());
        Assert.Equal(1230, selected.Rate);
        Assert.Equal(8, loaded.SupportedLampSettings.Count);
    }

    [Fact]
    public void SelectingAnUnknownEffectThrows()
    {
        var settings = DeviceSettingsBase.Load<MousePad1Settings>("SettingsTest", "2");

        Assert.Throws<Exception>(() => settings.SelectLamp("没有的灯效"));
    }
}
