/*
 * Settings page for the running MousePad1Controller: it lists the controller's lamp effect names
 * in a dropdown, and choosing one switches the controller's effect, re-reads the selected lamp
 * settings and requests a re-render.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;
using DalleRo.Components.Layout;
using DalleRo.Components.Views.Propertes.DeviceSettings;
using DalleRo.Resources.Localization;

namespace DalleRo.DeviceControllers.Devices.MousePad1;

public partial class MousePad1SettingsPage
{
    MousePad1Controller m_Controller;
    LampSettingsBase m_LampSettings;

    [Inject]
    IStringLocalizer<Localization> Localizer { get; set; }

    [Inject]
    NavigationManager Nav { get; set; }


    /// <summary>
    /// Rebuilt on every read; each lamp name becomes both text and value, so the chosen value can
    /// be cast back to a string for ChangeLampController.
    /// </summary>
    IReadOnlyList<DeviceSettingsDrowdown.DropdownItem>? LampNames
        => m_Controller.LampTypeNames.Select(e => new DeviceSettingsDrowdown.DropdownItem
        {
            Text = e,
            Value = e
        })
            .ToList();
    DeviceSettingsDrowdown.DropdownItem? SelectedItem { get; set; }

    protected override void OnInitialized()
    {
        // 获取控制器
        m_Controller = DeviceRunnerJobs.Find<MousePad1Controller>();

        // If Find returns null or the settings lookup throws, the exception is caught here and
        // SelectedItem and m_LampSettings keep their null defaults.
        try
        {
            string currentLampName = m_Controller.Settings.GetSelectedLampSettings().Name;
            m_LampSettings = m_Controller.Settings.GetSelectedLampSettings();

            SelectedItem = new DeviceSettingsDrowdown.DropdownItem()
            {
                Text = currentLampName,
                Value = currentLampName
            };
        }
        catch (Exception)
        {

        }
    }

    void OnSelectedLampController(DeviceSettingsDrowdown.DropdownItem item)
    {
        SelectedItem = item;
        m_Controller.ChangeLampController((string)item.Value!);
        // Called after the switch so that m_LampSettings holds the newly selected effect's
        // settings when the page renders again.
        RefreshLampSettings();
    }

    void RefreshLampSettings()
    {
        m_LampSettings = m_Controller.Settings.GetSelectedLampSettings();
        StateHasChanged();
    }
}
