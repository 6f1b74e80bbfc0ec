/*
 * Sweeps all lamps together from red to green and back. Start launches two loops: one moves
 * m_Percent between 0 and 1 in steps of 0.1, and the other keeps sending a frame whose color is
 * RedToGreen of that percent. Both loops poll m_TokenSource directly, so a cancel from Stop ends
 * them. They share state only through the fields.
 */
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DalleRo.DeviceControllers;

namespace DalleRo.DeviceControllers.Lamp.BreatheColor
{
    /// <summary>
    /// 红到绿灯
    /// </summary>
    public class RedToGreenColorLampController : ILampController
    {
        public RedToGreenColorLampController(RedToGreenColorLampSettings settings)
        {
            m_Settings = settings;
            m_Add = true;
        }
        public void Start(DeviceController controller, int lampCount)
        {
            m_Controller = controller;
            m_LampCount = lampCount;
            m_TokenSource = new CancellationTokenSource();
            Task.Run(Run);
            Task.Run(UpdateBreathValue);
        }

        /// <summary>
        /// Each way takes ten steps of 0.1, each after a delay of Rate/10 ms, so one sweep takes
        /// about Rate ms; with Rate 2000 the color moves every 200 ms. Clamping makes the sum still
        /// land exactly on 1 or 0 after float drift, so the direction turns.
        /// </summary>
        private async void UpdateBreathValue()
        {
            try
            {
                while (!m_TokenSource.IsCancellationRequested)
                {
                    await Task.Delay(m_Settings.Rate / 10);
                    float step = 0.1f;
                    if (m_Add)
                    {
                        m_Percent += step;
                        m_Percent = Math.Clamp(m_Percent, 0, 1f);
                        if (m_Percent >= 1f)
                        {
                            m_Add = false;
                        }
                    }
                    else
                    {
                        m_Percent -= step;
                        m_Percent = Math.Clamp(m_Percent, 0, 1f);
                        if (m_Percent <= 0f)
                        {
                            m_Add = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex, "[BreatheColorLampController] 设置灯色失败");
            }
        }

        /// <summary>
        /// Send errors are logged and the loop goes on; anything reaching the outer catch is logged
        /// and ends the loop.
        /// </summary>
        private async void Run()
        {
            try
            {
                while (m_Controller != null && !m_TokenSource.IsCancellationRequested)
                {
                    try
                    {
                        await m_Controller.SendData(GetSendData());
                    }
                    catch (Exception ex)
                    {
                        GlobalLogger.Error(ex, $"[{m_Controller.DeviceDisplayName}.{nameof(BreatheColorLampController)}] 发送数据失败");
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex, "[BreatheColorLampController] 发送数据失败");
            }
        }

        /// <summary>
        /// Every lamp gets the same color, so the frame is lampCount copies of one lamp's bytes.
        /// </summary>
        private byte[] GetSendData()
        {
            var data = new List<byte>();
            for (int i = 0; i < m_LampCount; i++)
            {
                var color = RedToGreen(m_Percent);
                var lampData = Utility.ToByte(color, 1f);
                data.AddRange(lampData);
            }
            return data.ToArray();
        }

        /// <summary>`
        /// hsl 由红到绿
        /// </summary>
        /// <param name="t"> 0 ~ 1</param>
        /// <returns></returns>
        public static Color RedToGreen(float t)
        {
            // Hue is on a 0 to 1 scale. So t = 0 gives hue 0 (red), t = 1 gives one third (120
            // degrees, green), and t = 0.5 gives 60 degrees (yellow). Full saturation with
            // lightness 0.5 keeps the pure hue, and t outside 0 to 1 is clamped.
            return Color.FromHsla(0 + 0.33333334f * Math.Clamp(t, 0, 1f), 1f, 0.5f, 1f);
        }

        public void Stop()
        {
            m_TokenSource?.Cancel();
        }

        private RedToGreenColorLampSettings m_Settings;
        private DeviceController? m_Controller;
        private int m_LampCount;
        private CancellationTokenSource m_TokenSource;
        private float m_Percent;
        private bool m_Add;
    }
}
