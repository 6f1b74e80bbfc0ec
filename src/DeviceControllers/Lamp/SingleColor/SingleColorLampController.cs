/*
 * Sends one fixed colour to every lamp. Start records the device and lamp count and starts a loop
 * on the thread pool that keeps sending the colour. Stop cancels that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace DalleRo.DeviceControllers.Lamp.SingleColor;
public class SingleColorLampController : ILampController
{
    public SingleColorLampController(SingleColorLampSettings settings)
    {
        m_Settings = settings;
    }
    private SingleColorLampSettings m_Settings;
    private DeviceController m_Controller;
    private int m_LampCount;
    private CancellationTokenSource m_TokenSource;
    public void Start(DeviceController controller, int lampCount)
    {
        m_Controller = controller;
        m_LampCount = lampCount;
        m_TokenSource = new CancellationTokenSource();
        var token = m_TokenSource.Token;
        _ = Task.Run(() => Run(token));
    }
    private async void Run(CancellationToken token)
    {
        try
        {
            if (m_Controller == null)
                return;
            // There is no delay between passes, so the send rate depends on how long each SendData
            // call takes.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // The data is rebuilt on every pass, so a colour change in the settings goes
                    // out on the next send.
                    await m_Controller.SendData(GetSendData());
                }
                catch (Exception e)
                {
                    GlobalLogger.Error(e, $"[{m_Controller.DeviceDisplayName}.{nameof(SingleColorLampController)}] 发送数据失败");
                }
            }
        }
        catch (Exception e)
        {
            GlobalLogger.Error(e, $"[{nameof(SingleColorLampController)}] 发送数据失败");
        }
    }
    private byte[] GetSendData()
    {
        var result = new List<byte>();
        for (int i = 0; i < m_LampCount; i++)
        {
            // m_Settings.Color parses HexColor again for each lamp, and the colour is sent at full
            // scale 1f.
            result.AddRange(Utility.ToByte(m_Settings.Color, 1f));
        }
        return result.ToArray();
    }
    public void Stop()
    {
        m_TokenSource?.Cancel();
    }
}
