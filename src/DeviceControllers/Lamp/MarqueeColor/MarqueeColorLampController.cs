/*
 * Animates one bright spot around a strip of lamps in the configured color. Start stores the
 * device and lamp count, then launches two loops that share the progress field m_Percent.
 * UpdateValue advances it from 0 toward 1 once per LampUpdateInterval. Sending keeps turning it
 * into a frame of RGB bytes and sending it. Both loops watch one token, so Stop ends both, and
 * settings are read on every tick and frame.
 */
using Microsoft.Maui.Graphics;

namespace DalleRo.DeviceControllers.Lamp.MarqueeColor
{
    /// <summary>
    /// 跑马灯的控制器
    /// </summary>
    public class MarqueeColorLampController : ILampController
    {
        /// <summary>
        /// 控制器
        /// </summary>
        private DeviceController? m_Controller;

        /// <summary>
        /// 灯珠数量
        /// </summary>
        private int m_LampCount;

        /// <summary>
        /// 设置
        /// </summary>
        private MarqueeColorLampSettings m_Settings;

        /// <summary>
        /// 令牌源
        /// </summary>
        private CancellationTokenSource? m_TokenSource;

        /// <summary>
        /// 进度
        /// </summary>
        private float m_Percent;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="settings">设置</param>
        public MarqueeColorLampController(MarqueeColorLampSettings settings)
        {
            m_Settings = settings;
        }

        /// <summary>
        /// 开始控制
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="lampCount"></param>
        public void Start(DeviceController controller, int lampCount)
        {
            m_Controller = controller;
            m_LampCount = lampCount;
            // Each Start makes a new token source, and Stop cancels only the most recent one.
            m_TokenSource = new CancellationTokenSource();
            var token = m_TokenSource.Token;

            //开始不停更新闪烁颜色
            Task.Run(() => Sending(token));
            Task.Run(() => UpdateValue(token));
        }

        /// <summary>
        /// 更新颜色值
        /// </summary>
        /// <returns></returns>
        private async void UpdateValue(CancellationToken token)
        {
            try
            {
                while (token.IsCancellationRequested == false)
                {
                    await Task.Delay(LampUtility.LampUpdateInterval);

                    //根据时间来进行速度控制
                    var percent = (float)LampUtility.LampUpdateInterval / m_Settings.Rate;

                    // Each tick adds the interval divided by Rate, so one lap takes about Rate
                    // milliseconds; with the default Rate of 2000, a 20 ms interval would add 0.01
                    // per tick.
                    m_Percent += percent;

                    if (m_Percent >= 1)
                    {
                        // Wrapping to 0 instead of subtracting 1 drops any overshoot past 1.
                        m_Percent = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends this loop after logging; the spot then stays still while
                // Sending keeps going.
                GlobalLogger.Error(ex, "[MarqueeColorLampController] 设置灯色失败");
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        private async void Sending(CancellationToken token)
        {
            try
            {
                if (m_Controller == null)
                {
                    return;
                }

                // Frames go out back to back with no delay, paced only by how long SendData takes;
                // a failed send is logged and retried with a fresh frame.
                while (token.IsCancellationRequested == false)
                {
                    try
                    {
                        await m_Controller.SendData(GetSendData());
                    }
                    catch (Exception ex)
                    {
                        GlobalLogger.Error(ex, $"[{m_Controller.DeviceDisplayName}.{nameof(MarqueeColorLampController)}] 发送数据失败");
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex, "[MarqueeColorLampController] 发送数据失败");
            }
        }

        /// <summary>
        /// 得到要发送的数据
        /// </summary>
        /// <returns></returns>
        private byte[] GetSendData()
        {
            var dataArray = new List<byte>();

            // Each lamp adds three bytes in R, G, B order, so the frame is m_LampCount*3 bytes and
            // zero lamps give an empty frame. Brightness comes from the lamp's position
            // i/m_LampCount and its distance to m_Percent measured around the circle, so the spot
            // wraps from the last lamp to the first. With 10 lamps and m_Percent 0.92: lamp 9 is
            // 0.02 away and gets 0.98, lamp 0 is 0.08 away and gets 0.92, lamp 8 gets 0.88, and
            // lamp 7, at 0.22, gets 0.
            for (int i = 0; i < m_LampCount; i++)
            {
                //第几个灯在跑马灯的位置(距离起始位置)
                var distance = (float)i / m_LampCount;
                //两个坐标点最短线段
                var min = Math.Min(Math.Abs(distance - m_Percent), 1 - Math.Abs(distance - m_Percent));
                //亮度，类似于拖尾的效果
                var percentage = min > 0.15f ? 0 : 1 - min;
                // The hex string is parsed again for every lamp of every frame, so a color change
                // shows on the next frame.
                var color = Color.FromArgb(m_Settings.HexColor);
                //设置灯珠颜色
                var r = (byte)(color.Red * percentage * 255);
                var g = (byte)(color.Green * percentage * 255);
                var b = (byte)(color.Blue * percentage * 255);

                dataArray.Add(r);
                dataArray.Add(g);
                dataArray.Add(b);
            }

            return dataArray.ToArray();
        }

        /// <summary>
        /// 停止控制
        /// </summary>
        public void Stop()
        {
            // Both loops stop at their next check, and a send already under way finishes first.
            // Calling Stop before Start does nothing.
            m_TokenSource?.Cancel();
        }
    }
}
