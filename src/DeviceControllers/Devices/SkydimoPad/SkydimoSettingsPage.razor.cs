/*
 * Settings page that finds the running SkydimoPadController, offers its lamp effect names in a
 * dropdown and shows the settings of the selected effect; picking an entry switches the effect and
 * reloads those settings.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using DalleRo.Components.Layout;
using DalleRo.Components.Views.Propertes.DeviceSettings;
using DalleRo.Resources.Localization;

namespace DalleRo.DeviceControllers.Devices.SkydimoPad;

public partial class SkydimoSettingsPage
{
    SkydimoPadController m_Controller;
    LampSettingsBase m_LampSettings;

    [Inject]
    IStringLocalizer<Localization> Localizer { get; set; }


    [Inject]
    NavigationManager Nav {  get; set; }

    IReadOnlyList<DeviceSettingsDrowdown.DropdownItem>? LampNames
        => m_Controller.LampTypeNames.Select(e => new DeviceSettingsDrowdown.DropdownItem { Text = e, Value = e }).ToList();
    DeviceSettingsDrowdown.DropdownItem? SelectedItem { get; set; }

    protected override void OnInitialized()
    {
        // There is no try block here: if Find returns null or the settings lookup throws, the
        // exception leaves OnInitialized.
        m_Controller = DeviceRunnerJobs.Find<SkydimoPadController>();
        m_LampSettings = m_Controller.Settings.GetSelectedLampSettings();
        SelectedItem = new DeviceSettingsDrowdown.DropdownItem { Text = m_LampSettings.Name, Value = m_LampSettings.Name };
    }

    void OnSelectedLampController(DeviceSettingsDrowdown.DropdownItem item)
    {
        SelectedItem = item;
        m_Controller.ChangeLampController((string)item.Value!);
        // Re-read after the switch so that m_LampSettings matches the newly selected effect.
        m_LampSettings = m_Controller.Settings.GetSelectedLampSettings();
    }
}
