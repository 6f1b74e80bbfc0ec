/*
 * Keeps one instance of each direct DeviceController subclass and pairs free serial ports with
 * idle controllers through a background handshake loop. Start builds the list by reflection, then
 * launches the loop. Every 2 s the loop offers each unclaimed port to the idle controllers in list
 * order until one handshakes. A controller moves None → Handshake → Connected, and a send failure
 * or disposal returns it to None, closes its port and fires onRefreshDevice.
 */
using System.Diagnostics;
using System.IO.Ports;
using Microsoft.AspNetCore.Components;
using DalleRo.DeviceControllers.Base;
using DalleRo.Usb;

namespace DalleRo.DeviceControllers;

public static class DeviceRunnerJobs
{
    private static readonly List<DeviceController> DeviceControllers = [];

    public static event Action<DeviceController> onRefreshDevice;

    public static void Start()
    {
        var types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
        foreach (var type in types)
        {
            // Only classes whose direct base is DeviceController qualify, and each needs a public
            // parameterless constructor for Activator.CreateInstance.
            if (type.BaseType != typeof(DeviceController)) continue;
            var device = Activator.CreateInstance(type) as DeviceController;
            if (device == null) continue;

            DeviceControllers.Add(device);
        }

        ScanPort();
    }

    public static IReadOnlyList<DeviceController> FindAll()
    {
        return DeviceControllers;
    }

    public static T Find<T>() where T : DeviceController
    {
        // Matches the exact runtime type, so asking for a base type of a registered controller
        // finds nothing and throws.
        var device = (T)DeviceControllers.Find(e => e.GetType() == typeof(T));
        if (device == null)
            throw new Exception("未找到设备" + typeof(T).Name);
        return device;
    }


    private static void ScanPort()
    {
        Task.Run(async () =>
        {
            while (true)
            {
                try
                {
                    // The delay opens every pass, so the first scan starts 2 s after Start. An
                    // exception anywhere in a pass ends only that pass, and the loop continues.
                    await Task.Delay(2000);
                    var portNames = SerialPort.GetPortNames();
                    portNames = portNames.Where(e => !e.Contains("debug-console") && !e.Contains("dev/tty")).ToArray();
                    foreach (var portName in portNames)
                    {
                        // A port counts as taken while a controller in Handshake or Connected
                        // state holds it; once that controller is back in None, the port is
                        // offered again.
                        var portTaken = DeviceControllers.Exists(c => c.UsbService.SerialPort != null && c.UsbService.SerialPort.PortName == portName && c.ConnectState != ConnectState.None);
                        if (portTaken) continue;

                        // Every idle controller tries the same port in turn, until one succeeds
                        // and holds it.
                        foreach (var controller in DeviceControllers.Where(e => e.ConnectState == ConnectState.None))
                        {
                            if (await controller.OnHandshakePort(portName))
                            {
                                onRefreshDevice?.Invoke(controller);
                                break;
                            }
                            else
                            {
                                // A failed handshake, or one whose OnStart threw, closes the port
                                // before the next idle controller tries it.
                                controller.UsbService.ClosePort();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        });
    }

    public static void RefreshDevice(DeviceController controller) => onRefreshDevice?.Invoke(controller);
}

public abstract class DeviceController : IDisposable
{
    public string PortName => UsbService.SerialPort?.PortName ?? "";
    public ConnectState ConnectState { get; protected set; }
    public abstract string DeviceTypeId { get; }
    public abstract string DeviceVersion { get; }
    public abstract string DeviceDisplayName { get; }

    public abstract int LampCount { get; }
    public abstract UsbServiceBase UsbService { get; protected set; }

    public abstract RenderFragment CardView { get; }

    /// <summary>
    /// E.g. DeviceTypeId "a" and DeviceVersion "2" give "a&amp;2.json".
    /// </summary>
    protected string SettingsFileName => DeviceTypeId + "&" + DeviceVersion + ".json";
    public abstract void OnStart();
    public abstract void ChangeLampController(string lampName);


    public virtual Task SendData(byte[] data)
    {
        try
        {
            // This throw is itself caught by the general catch below. So even a send while not
            // connected runs OnDisconnect, which closes the port and raises a refresh, before a
            // new UsbDisconnectException leaves.
            if (ConnectState != ConnectState.Connected) throw new UsbDisconnectException();
            UsbService.SendBytes(data);
            return Task.CompletedTask;
        }
        catch (IOException)
        {
            OnDisconnect();
            throw new UsbDisconnectException();
        }
        catch (Exception)
        {
            OnDisconnect();
            throw new UsbDisconnectException();
        }
    }

    public virtual async Task<bool> OnHandshakePort(string portName)
    {
        try
        {
            var stopwatch = Stopwatch.StartNew();
            // Leaving None here takes this controller out of ScanPort's idle set until the state
            // drops back to None.
            ConnectState = ConnectState.Handshake;
            GlobalLogger.Warn($"[串口扫描] 设备:{DeviceDisplayName} 串口:{portName} 握手中...");
            if (await UsbService.OnHandshake(portName))
            {
                GlobalLogger.Warn($"[串口扫描] 设备:{DeviceDisplayName} 串口:{PortName} 握手成功 耗时:{stopwatch.ElapsedMilliseconds}ms");
                // Set before OnStart, so sends made from OnStart pass SendData's Connected check.
                // If OnStart throws, the state drops back to None and false is returned.
                ConnectState = ConnectState.Connected;
                try
                {
                    OnStart();
                    return true;
                }
                catch (Exception e)
                {
                    ConnectState = ConnectState.None;
                    GlobalLogger.Error(e, $"[串口扫描] 设备:{DeviceDisplayName} 串口:{PortName} 启动失败 耗时:{stopwatch.ElapsedMilliseconds}ms \n{e}");
                }
            }
            else
            {
                ConnectState = ConnectState.None;
                GlobalLogger.Warn($"[串口扫描] 设备:{DeviceDisplayName} 串口:{PortName} 握手失败 耗时:{stopwatch.ElapsedMilliseconds}ms");
            }
        }
        catch (Exception e)
        {
            ConnectState = ConnectState.None;
            GlobalLogger.Error(e, $"[串口扫描] {DeviceDisplayName} 串口:{PortName} 握手错误\n{e}");
        }
        return false;
    }

    /// <summary>
    /// Also raises onRefreshDevice, which is how listeners learn of a lost connection.
    /// </summary>
    protected void OnDisconnect()
    {
        ConnectState = ConnectState.None;
        UsbService.ClosePort();
        DeviceRunnerJobs.RefreshDevice(this);
    }

    /// <summary>
    /// Disconnects first, which closes the port and notifies listeners, then releases the USB
    /// service.
    /// </summary>
    public virtual void Dispose()
    {
        OnDisconnect();
        UsbService.Dispose();
    }
}
