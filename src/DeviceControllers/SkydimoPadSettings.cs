/*
 * Declares the eight lamp effect settings offered for the Skydimo pad device, the same list as in
 * MousePad1Settings.
 */
using System.Collections.Generic;
using DalleRo.DeviceControllers.Lamp.BreatheColor;
using DalleRo.DeviceControllers.Lamp.HueLoopColor;
using DalleRo.DeviceControllers.Lamp.HueWaveColor;
using DalleRo.DeviceControllers.Lamp.MarqueeColor;
using DalleRo.DeviceControllers.Lamp.MusicColor;
using DalleRo.DeviceControllers.Lamp.ScreenColor;
using DalleRo.DeviceControllers.Lamp.SingleColor;

namespace DalleRo.DeviceControllers;

public class SkydimoPadSettings : DeviceSettingsBase
{
    /// <summary>
    /// Each read builds a new list of fresh settings instances, because the property is
    /// expression-bodied.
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
