/*
 * Device controller for an 18-lamp pad. It loads its stored settings at construction, starts the
 * selected lamp controller in OnStart, and forwards frames to its serial service. SendData writes
 * one frame and then waits the update interval; on a disconnect or any other error it calls
 * OnDisconnect and stops the lamp controller, rethrowing only errors that are not disconnects.
 * ChangeLampController stops the current lamp controller before it starts the newly selected one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using DalleRo.DeviceControllers.Devices.MousePad1;
using DalleRo.DeviceControllers.Lamp;
using DalleRo.Usb;

namespace DalleRo.DeviceControllers;

public class MousePad1Controller : DeviceController
{
    public sealed override string DeviceTypeId => "MousePad1";
    public sealed override string DeviceVersion => "1";
    public sealed override string DeviceDisplayName => "Arena ChroMat";
    public override int LampCount => 18;
    public MousePad1Settings Settings { get; private set; }
    /// <summary>
    /// Built from the settings list on every read; the settings pages use these names as their
    /// dropdown values.
    /// </summary>
    public IReadOnlyList<string> LampTypeNames => Settings.SupportedLampSettings.Select(x => x.Name).ToList();
    public override RenderFragment CardView => builder =>
    {
        builder.OpenComponent<MousePad1Card>(0);
        builder.AddAttribute(1, "Controller", this);
        builder.CloseComponent();
    };

    ILampController m_LampController;

    public sealed override UsbServiceBase UsbService { get; protected set; } = new MousePad1UsbService();



    public MousePad1Controller()
    {
        // Settings load here, keyed by DeviceTypeId and DeviceVersion, so they exist before
        // OnStart or a settings page reads them.
        Settings = MousePad1Settings.Load<MousePad1Settings>(DeviceTypeId, DeviceVersion);
    }

    public override void OnStart()
    {
        m_LampController = Settings.GetSelectedLampSettings().LampController;
        m_LampController.Start(this, LampCount);
    }

    public override async Task SendData(byte[] data)
    {
        try
        {
            ((MousePad1UsbService)UsbService).SendData(data);
            // The delay paces callers to one frame per LampUpdateInterval, which is 20 ms.
            await Task.Delay(LampUtility.LampUpdateInterval);
        }
        catch (UsbDisconnectException ex)
        {
            OnDisconnect();
            GlobalLogger.Error(ex, $"[设备控制器] {DeviceDisplayName} 设备断开");
            m_LampController?.Stop();
        }
        catch (Exception ex)
        {
            OnDisconnect();
            GlobalLogger.Error(ex, $"[设备控制器] {DeviceDisplayName} 发送数据错误");
            m_LampController?.Stop();
            throw;
        }
    }

    public override void ChangeLampController(string lampName)
    {
        try
        {
            m_LampController?.Stop();
            m_LampController = Settings.SelectLamp(lampName).LampController;
            m_LampController.Start(this, LampCount);
        }
        catch (Exception e)
        {
            GlobalLogger.Error(e, $"[设备控制器] {DeviceDisplayName} 切换灯效失败: {lampName}");
        }
    }
}
