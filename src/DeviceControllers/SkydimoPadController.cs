/*
 * Runs the 18-lamp Skydimo device. The constructor loads its saved settings by type id and
 * version. OnStart or ChangeLampController takes the selected effect's lamp controller and starts
 * it with this controller and the lamp count. SendData writes each frame through the Skydimo USB
 * service and then waits one lamp update interval. On any send failure it reports the disconnect,
 * logs the error and stops the running effect.
 */
using Microsoft.AspNetCore.Components;
using DalleRo.DeviceControllers.Devices.SkydimoPad;
using DalleRo.DeviceControllers.Lamp;
using DalleRo.Usb;

namespace DalleRo.DeviceControllers;

/// <summary>
/// Controller for the 18-lamp Skydimo pad (its frame header ends 0x12); settings are loaded at
/// construction, as MousePad1Controller does.
/// </summary>
public class SkydimoPadController : DeviceController
{
    public sealed override string DeviceTypeId => "SkydimoPad";
    public sealed override string DeviceVersion => "1";
    public sealed override string DeviceDisplayName => "Skydimo";
    public override int LampCount => 18;
    public SkydimoPadSettings Settings { get; private set; }
    /// <summary>
    /// The list is rebuilt from the supported settings on every read, in their stored order.
    /// </summary>
    public IReadOnlyList<string> LampTypeNames => Settings.SupportedLampSettings.Select(x => x.Name).ToList();
    public override RenderFragment CardView => builder =>
    {
        builder.OpenComponent<SkydimoPadCard>(0);
        builder.AddAttribute(1, "Controller", this);
        builder.CloseComponent();
    };

    /// <summary>
    /// Null until OnStart or a successful ChangeLampController, which is why the catch blocks in
    /// SendData use ?. when stopping it.
    /// </summary>
    ILampController? m_LampController;

    /// <summary>
    /// SendData casts this to SkydimoUsbService, so a subclass that assigns another service type
    /// would get an InvalidCastException. That error goes through the general catch and is
    /// rethrown.
    /// </summary>
    public sealed override UsbServiceBase UsbService { get; protected set; } = new SkydimoUsbService();

    public SkydimoPadController()
    {
        Settings = SkydimoPadSettings.Load<SkydimoPadSettings>(DeviceTypeId, DeviceVersion);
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
            ((SkydimoUsbService)UsbService).SendData(data);
            // The task completes only after LampUtility.LampUpdateInterval, so a caller that
            // awaits each send writes at most one frame per interval.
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
            // A disconnect ends quietly. Any other error reaches the caller after the same
            // disconnect, log and stop steps.
            throw;
        }
    }

    public override void ChangeLampController(string lampName)
    {
        try
        {
            m_LampController?.Stop();
            // If SelectLamp throws, the old effect has already been stopped but stays in the
            // field, and the error is only logged.
            m_LampController = Settings.SelectLamp(lampName).LampController;
            m_LampController.Start(this, LampCount);
        }
        catch (Exception e)
        {
            GlobalLogger.Error(e, $"[设备控制器] {DeviceDisplayName} 切换灯效失败: {lampName}");
        }
    }
}
