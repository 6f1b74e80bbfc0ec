/*
 * Lights every lamp with one colour sampled from the screen. Start subscribes to
 * SamplerService.onColorChanged, registers a small centred region with ScreenSamplerJobs, keeps
 * the id it returns and starts a send loop. The handler keeps only samples for that id and stores
 * the latest colour. The loop sends that colour for each lamp, scaled by the brightness setting,
 * or transparent before any sample arrives. Stop cancels the loop, unsubscribes and removes the
 * region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using DalleRo.Services.ScreenCollection.Base;
using static DalleRo.Services.ScreenSampler.ScreenSamplerJobs;
namespace DalleRo.DeviceControllers.Lamp.ScreenColor;
[SupportedOSPlatform("MacOS13.0")]
public class ScreenColorLampController : ILampController
{
    public ScreenColorLampController(ScreenColorLampSettings settings)
    {
        m_Settings = settings;
    }
    private ScreenColorLampSettings m_Settings;
    private DeviceController m_Controller;
    private int m_LampCount;
    private CancellationTokenSource m_TokenSource;
    private uint m_ScreenId;
    private ScreenRegion m_ScreenRegion;
    private Color m_ScreenColor;
    public void Start(DeviceController controller, int lampCount)
    {
        m_Controller = controller;
        m_LampCount = lampCount;
        m_TokenSource = new CancellationTokenSource();
        var token = m_TokenSource.Token;
        SamplerService.onColorChanged += OnScreenRegionColor;
        // The square spans 0.475 to 0.525 on both axes (0.475 + 0.05), so it is centred on 0.5.
        m_ScreenRegion = new()
        {
            X = 0.475f,
            Y = 0.475f,
            Width = 0.05f,
            Height = 0.05f,
        };
        m_ScreenId = DalleRo.Services.ScreenSampler.ScreenSamplerJobs.AddRegion(m_ScreenRegion);
        _ = Task.Run(() => Sending(token));
    }
    private void OnScreenRegionColor(ScreenSampleData arg)
    {
        // The event is shared by all sampled regions, so samples for other ids are dropped.
        if (arg.id != m_ScreenId)
            return;
        m_ScreenColor = arg.color;
    }
    private async void Sending(CancellationToken token)
    {
        try
        {
            // With no controller the loop exits at once and nothing is sent.
            if (m_Controller == null)
                return;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await m_Controller.SendData(GetSendData());
                }
                catch (Exception e)
                {
                    GlobalLogger.Error(e, $"[{m_Controller.DeviceDisplayName}.{nameof(ScreenColorLampController)}] 发送数据失败");
                }
            }
        }
        catch (Exception e)
        {
            GlobalLogger.Error(e, $"[{nameof(ScreenColorLampController)}] 发送数据失败");
        }
    }
    private byte[] GetSendData()
    {
        var result = new List<byte>();
        for (int i = 0; i < m_LampCount; i++)
        {
            // Until the first matching sample arrives, each lamp gets Transparent at full scale.
            result.AddRange(
                m_ScreenColor is null
                ? Utility.ToByte(Colors.Transparent, 1f)
                : Utility.ToByte(m_ScreenColor, m_Settings.LedLuminairesPercentFloat));
        }
        return result.ToArray();
    }
    /// <summary>
    /// Cancels sending, detaches the handler added in Start and removes the sampler region.
    /// </summary>
    public void Stop()
    {
        m_TokenSource?.Cancel();
        SamplerService.onColorChanged -= OnScreenRegionColor;
        DalleRo.Services.ScreenSampler.ScreenSamplerJobs.RemoveRegion(m_ScreenId);
    }
}
