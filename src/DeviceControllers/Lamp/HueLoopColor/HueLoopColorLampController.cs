/*
 * Cycles all lamps together through the full hue wheel. Start launches two loops: one advances
 * m_Percent by LampUpdateInterval/Rate each tick and maps it to m_Hue, and the other keeps sending
 * a frame in which every lamp has that hue at the brightness set in settings. Stop cancels the
 * token both loops check.
 */
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DalleRo.DeviceControllers.Lamp.HueLoopColor
{
    /// <summary>
    /// 循环灯
    /// </summary>
    public class HueLoopColorLampController : ILampController
    {
        public HueLoopColorLampController(HueLoopColorLampSettings settings)
        {
            m_Settings = settings;
        }
        public void Start(DeviceController controller, int lampCount)
        {
            m_Controller = controller;
            m_LampCount = lampCount;
            m_TokenSource = new CancellationTokenSource();
            var token = m_TokenSource.Token;
            Task.Run(() => Sending(token));
            Task.Run(() => UpdateValue(token));
        }

        /// <summary>
        /// One trip round the wheel takes about Rate milliseconds. On reaching 1, the percent
        /// resets to 0 and drops the overshoot, so m_Hue stays below 1.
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
                GlobalLogger.Error(ex, "[HueLoopColorLampController] 设置灯色失败");
            }
        }

        /// <summary>
        /// Send errors are logged and retried on the next pass; the outer catch logs anything else
        /// and ends the loop.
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
                        GlobalLogger.Error(ex, $"[{m_Controller.DeviceDisplayName}.{nameof(HueLoopColorLampController)}] 发送数据失败");
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex, "[HueLoopColorLampController] 发送数据失败");
            }
        }

        /// <summary>
        /// Lightness is 0.5 times the brightness fraction. At the default 80 percent this gives
        /// lightness 0.4, a darker full-saturation color; 100 percent gives the pure hue.
        /// </summary>
        private byte[] GetSendData()
        {
            var data = new List<byte>();
            for (int i = 0; i < m_LampCount; i++)
            {
                var color = Utility.ToByte(Microsoft.Maui.Graphics.Color.FromHsla(m_Hue, 1, 0.5 * m_Settings.LedLuminairesPercentFloat, 1), 1);
                data.AddRange(color);
            }
            return data.ToArray();
        }

        public void Stop()
        {
            m_TokenSource?.Cancel();
        }

        private HueLoopColorLampSettings m_Settings;
        private DeviceController? m_Controller;
        private int m_LampCount;
        private CancellationTokenSource m_TokenSource;
        private double m_Hue;
        private float m_Percent;
        /// <summary>
        /// Scales percent to hue; the HSL hue used by Color.FromHsla runs from 0 to 1.
        /// </summary>
        private const float m_MaxHueValue = 1f;
    }
}
