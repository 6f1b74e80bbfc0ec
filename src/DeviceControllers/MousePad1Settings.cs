/*
 * Declares the eight lamp effect settings that the MousePad1 device supports, for the base
 * settings class to use.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using DalleRo.DeviceControllers.Lamp.BreatheColor;
using DalleRo.DeviceControllers.Lamp.HueLoopColor;
using DalleRo.DeviceControllers.Lamp.HueWaveColor;
using DalleRo.DeviceControllers.Lamp.MarqueeColor;
using DalleRo.DeviceControllers.Lamp.MusicColor;
using DalleRo.DeviceControllers.Lamp.ScreenColor;
using DalleRo.DeviceControllers.Lamp.SingleColor;

namespace DalleRo.DeviceControllers;

public class MousePad1Settings : DeviceSettingsBase
{
    /// <summary>
    /// Expression-bodied, so each read creates a new list with new settings instances rather than
    /// returning a shared list.
    /// </summary>
    protected override List<LampSettingsBase> SupportedLampSettingsDefine =>
    [
        new SingleColorLampSettings(),
        new BreatheColorLampSettings(),
        new HueWaveColorLampSettings(),
        new HueLoopColorLampSettings(),
        new MarqueeColorLampSettings(),
        new MusicColorLampSettings(),
        new ScreenColorLampSettings(),
        new MusicSingleFrequencyColorLampSettings(),
    ];
}
