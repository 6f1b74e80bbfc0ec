using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using DalleRo.Components.Layout;
using DalleRo.Components.Views.Propertes.DeviceSettings;
using DalleRo.Resources.Localization;

namespace DalleRo.DeviceControllers.Devices.SkydimoPad;

public partial class SkydimoSettingsPage
{
    DeviceController m_Controller;
    LampSettingsBase m_LampSettings;

    [Inject]
    IStringLocalizer<Localization> Localizer { get; set; }


    [Inject]
    NavigationManager Nav {  get; set; }

    /// <summary>
    /// Always null, so the dropdown on this page has no options.
    /// </summary>
    IReadOnlyList<DeviceSettingsDrowdown.DropdownItem>? LampNames => null;
    DeviceSettingsDrowdown.DropdownItem? SelectedItem { get; set; }
}
