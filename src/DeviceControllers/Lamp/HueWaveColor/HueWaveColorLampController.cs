/*
 * Runs a rainbow along the strip that moves over time. Start sets the per-lamp hue offset and
 * launches two loops. One advances the base hue m_Hue each tick. The other keeps sending a frame
 * where lamp i has the base hue plus i offsets, wrapped to stay within 0 to 1. Stop cancels the
 * token both loops check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DalleRo.Components.Views.Propertes.DeviceSettings;

namespace DalleRo.DeviceControllers.Lamp.HueWaveColor
{
    /// <summary>
    /// 彩色波纹灯
    /// </summary>
    public class HueWaveColorLampController : ILampController
    {
        public HueWaveColorLampController(HueWaveColorLampSettings settings)
        {
            m_Settings = settings;
        }
        public void Start(DeviceController controller, int lampCount)
        {
            m_Controller = controller;
            m_LampCount = lampCount;
            m_TokenSource = new CancellationTokenSource();
            var token = m_TokenSource.Token;
            // Set before the loops start, so the first frame already spreads the hues. A lamp
            // count of zero gives an infinite step.
            m_HueStep = 1f / lampCount;
            Task.Run(() => Sending(token));
            Task.Run(() => UpdateValue(token));
        }

        /// <summary>
        /// One full shift of the pattern takes about Rate milliseconds, and m_Percent restarts at 0
        /// on reaching 1, so the base hue stays below 1.
        /// </summary>
        private async void UpdateValue(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(LampUtility.LampUpdateInterval);

                    float step = (float)LampUtility.LampUpdateInterval / m_Settings.Rate;
                    m_Percent += step;
                    if (m_Percent >= 1f)
                    {
                        m_Percent = 0;
                    }
                    m_Hue = m_MaxHueValue * m_Percent;
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex, "[HueWaveColorLampController] 设置灯色失败");
            }
        }

        /// <summary>
        /// Send errors are logged and the loop tries again; the outer catch logs anything else and
        /// ends it.
        /// </summary>
        private async void Sending(CancellationToken token)
        {
            try
            {
                while (m_Controller != null && !token.IsCancellationRequested)
                {
                    try
                    {
                        await m_Controller.SendData(GetSendData());
                    }
                    catch (Exception ex)
                    {
                        GlobalLogger.Error(ex, $"[{m_Controller.DeviceDisplayName}.{nameof(HueWaveColorLampController)}] 发送数据失败");
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex, "[HueWaveColorLampController] 发送数据失败");
            }
        }

        /// <summary>
        /// The offsets spread one full wheel over the strip, so neighbours differ by 1/lampCount.
        /// Take 4 lamps with base hue 0.6: offsets 0, 0.25, 0.5 and 0.75 give 0.6, 0.85, 1.1
        /// (wrapped to 0.1) and 1.35 (wrapped to 0.35). One subtraction is enough because the base
        /// and the offset are each below 1.
        /// </summary>
        private byte[] GetSendData()
        {
            var data = new List<byte>();

            for (int i = 0; i < m_LampCount; i++)
            {
                var hue = m_Hue + (i * m_HueStep);
                if (hue > 1)
                {
                    hue -= 1;
                }
                // Lightness is half the brightness fraction, so 80 percent gives 0.4.
                var color = Utility.ToByte(Microsoft.Maui.Graphics.Color.FromHsla(hue, 1, 0.5 * m_Settings.LedLuminairesPercentFloat, 1), 1);
                data.AddRange(color);
            }
            return data.ToArray();
        }

        public void Stop()
        {
            m_TokenSource?.Cancel();
        }

        private HueWaveColorLampSettings m_Settings;
        private DeviceController? m_Controller;
        private int m_LampCount;
        private CancellationTokenSource m_TokenSource;
        private double m_Hue;
        private float m_Percent;
        private const float m_MaxHueValue = 1f;
        private float m_HueStep;
    }
}
