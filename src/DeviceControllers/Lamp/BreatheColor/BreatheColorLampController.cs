/*
 * Drives a strip of lamps with one color that fades in and out. Start stores the device and lamp
 * count, creates a cancellation source, and starts two loops on the thread pool. One loop steps
 * the shared m_BreathValue between 0 and 1 on a timer. The other keeps building a frame from that
 * value and the settings' color and sending it. The loops share state only through the fields, and
 * Stop cancels the token both of them poll.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DalleRo.DeviceControllers.Lamp.BreatheColor
{
    /// <summary>
    /// 呼吸灯
    /// </summary>
    public class BreatheColorLampController : ILampController
    {
        /// <summary>
        /// m_Add starts true and m_BreathValue starts at 0, so the first cycle begins dark and
        /// brightens.
        /// </summary>
        public BreatheColorLampController(BreatheColorLampSettings settings)
        {
            m_Settings = settings;
            m_Add = true;
        }
        public void Start(DeviceController controller, int lampCount)
        {
            m_Controller = controller;
            m_LampCount = lampCount;
            m_TokenSource = new CancellationTokenSource();
            var token = m_TokenSource.Token;
            Task.Run(() => Run(token));
            Task.Run(() => UpdateBreathValue(token));
        }

        /// <summary>
        /// Each tick adds or subtracts LampUpdateInterval divided by Rate, so one full rise or fall
        /// takes about Rate milliseconds whatever the interval is. With Rate 2000 a whole breath
        /// lasts about 4 seconds. Clamping lands the value exactly on 1 or 0, so the direction flip
        /// is always reached despite float rounding.
        /// </summary>
        private async void UpdateBreathValue(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(LampUtility.LampUpdateInterval);
                    float step = (float)LampUtility.LampUpdateInterval / m_Settings.Rate;
                    if (m_Add)
                    {
                        m_BreathValue += step;
                        m_BreathValue = Math.Clamp(m_BreathValue, 0, 1f);
                        if (m_BreathValue >= 1f)
                        {
                            m_Add = false;
                        }
                    }
                    else
                    {
                        m_BreathValue -= step;
                        m_BreathValue = Math.Clamp(m_BreathValue, 0, 1f);
                        if (m_BreathValue <= 0f)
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
        /// A failed send is logged and the loop tries again on the next pass. Anything that escapes
        /// the inner catch is logged by the outer one and ends the loop.
        /// </summary>
        private async void Run(CancellationToken token)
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
        /// Every lamp gets the same color: each channel of the settings color is multiplied by
        /// m_BreathValue. For example, a red channel of 1 at breath 0.25 gives 0.25. The frame is
        /// lampCount copies of the bytes Utility.ToByte returns.
        /// </summary>
        private byte[] GetSendData()
        {
            var data = new List<byte>();
            for (int i = 0; i < m_LampCount; i++)
            {
                var r = m_Settings.Color.Red * m_BreathValue;
                var g = m_Settings.Color.Green * m_BreathValue;
                var b = m_Settings.Color.Blue * m_BreathValue;
                var color = new Microsoft.Maui.Graphics.Color(r, g, b);
                var lampData = Utility.ToByte(color, 1f);
                data.AddRange(lampData);
            }
            return data.ToArray();
        }

        public void Stop()
        {
            m_TokenSource?.Cancel();
        }

        private BreatheColorLampSettings m_Settings;
        private DeviceController? m_Controller;
        private int m_LampCount;
        private CancellationTokenSource m_TokenSource;
        private float m_BreathValue;
        private bool m_Add;
    }
}
