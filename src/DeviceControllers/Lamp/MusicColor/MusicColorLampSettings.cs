/*
 * Holds the four persisted colors of the audio-sampled mode and implements the controller for the
 * single-frequency mode, which fills the strip like a level meter driven by live audio. Start
 * registers OnAudioDataReceived, which keeps the latest sample block and rate, and starts two
 * loops on one token. Once per LampUpdateInterval, UpdateValue turns the samples into a level and
 * writes a target color per lamp into a LampGradualChange. Sending keeps sending that object's
 * current colors scaled by the brightness setting. Until audio arrives both produce only black,
 * and Stop cancels the loops and unregisters the callback.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using DalleRo.AudioTap;

namespace DalleRo.DeviceControllers.Lamp.MusicColor
{
    /// <summary>
    /// 音频采样设置
    /// </summary>
    public class MusicColorLampSettings : LampSettingsBase
    {
        /// <summary>
        /// 显示的名称
        /// </summary>
        public override string Name => "音频采样";

        /// <summary>
        /// 灯光控制器
        /// </summary>
        public override ILampController LampController => new MusicColorLampController(this);

        /// <summary>
        /// 设置界面
        /// </summary>
        public override RenderFragment View => builder =>
        {
            // Passing this instance lets the editor write into the object the controller reads.
            builder.OpenComponent<MusicColorLampSettingsView>(0);
            builder.AddAttribute(1, "Settings", this);
            builder.CloseComponent();
        };

        /// <summary>
        /// 高频颜色
        /// </summary>
        [JsonProperty]
        private string m_HighFrequencyHexColor = "#FF0000";

        /// <summary>
        /// 高频颜色
        /// </summary>
        [JsonIgnore]
        public string HighFrequencyHexColor
        {
            get
            {
                return m_HighFrequencyHexColor;
            }
            set
            {
                // These color setters have no equality check, so every assignment raises a change
                // notification, even with an unchanged value.
                m_HighFrequencyHexColor = value;
                OnPropertyChanged(nameof(HighFrequencyHexColor));
            }
        }

        /// <summary>
        /// 中频颜色
        /// </summary>
        [JsonProperty]
        private string m_MiddleFrequencyHexColor = "#00FF00";

        /// <summary>
        /// 中频颜色
        /// </summary>
        [JsonIgnore]
        public string MiddleFrequencyHexColor
        {
            get
            {
                return m_MiddleFrequencyHexColor;
            }
            set
            {
                m_MiddleFrequencyHexColor = value;
                OnPropertyChanged(nameof(MiddleFrequencyHexColor));
            }
        }

        /// <summary>
        /// 低频颜色
        /// </summary>
        [JsonProperty]
        private string m_LowFrequencyHexColor = "#0000FF";

        /// <summary>
        /// 低频颜色
        /// </summary>
        [JsonIgnore]
        public string LowFrequencyHexColor
        {
            get
            {
                return m_LowFrequencyHexColor;
            }
            set
            {
                m_LowFrequencyHexColor = value;
                OnPropertyChanged(nameof(LowFrequencyHexColor));
            }
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        [JsonProperty]
        private string m_BackgroundHexColor = "#000000";

        /// <summary>
        /// 背景颜色
        /// </summary>
        [JsonIgnore]
        public string BackgroundHexColor
        {
            get
            {
                return m_BackgroundHexColor;
            }
            set
            {
                m_BackgroundHexColor = value;
                OnPropertyChanged(nameof(BackgroundHexColor));
            }
        }
    }

    /// <summary>
    /// 单个频率颜色的灯控制器
    /// </summary>
    public class MusicSingleFrequencyColorLampController : ILampController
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
        private MusicSingleFrequencyColorLampSettings m_Settings;

        /// <summary>
        /// 令牌源
        /// </summary>
        private CancellationTokenSource? m_TokenSource;

        /// <summary>
        /// 采样数据
        /// </summary>
        private float[]? m_Samples;

        /// <summary>
        /// 采样率
        /// </summary>
        private int m_SampleRate;

        /// <summary>
        /// 灯光渐变处理
        /// </summary>
        private LampGradualChange? m_LampGradualChange;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="settings">设置</param>
        public MusicSingleFrequencyColorLampController(MusicSingleFrequencyColorLampSettings settings)
        {
            // Held by reference; ModelName, BackgroundHexColor and the brightness are read on
            // every tick or frame, so edits apply while running.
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
            m_TokenSource = new CancellationTokenSource();
            var token = m_TokenSource.Token;

            // Created before the loops start so both find it set; UpdateValue writes target colors
            // through its indexer and GetSendData reads CurrentLampColorsList from it.
            m_LampGradualChange = new LampGradualChange(lampCount);

            //开始不停更新闪烁颜色
            Task.Run(() => Sending(token));
            // The audio callback is registered after both loops start; until it first fires,
            // m_Samples is null, so UpdateValue skips work and GetSendData returns black frames.
            Task.Run(() => UpdateValue(token));

            //注册音频事件回调
            AudioTapJobs.RegisterCallback(OnAudioDataReceived);
        }

        /// <summary>
        /// 更新颜色值
        /// </summary>
        private async void UpdateValue(CancellationToken token)
        {
            try
            {
                while (token.IsCancellationRequested == false)
                {
                    await Task.Delay(LampUtility.LampUpdateInterval);

                    //计算频率
                    if (m_Samples != null && m_LampGradualChange != null)
                    {
                        // Only the first value of the result is used, as the level each lamp's
                        // scale is compared against.
                        var percent = AudioFrequencyAnalyzerPercent.Compute(m_Samples, m_SampleRate, 1);

                        for (var i = 0; i < m_LampCount; i++)
                        {
                            var scale = 0f;

                            // Scale is a lamp's threshold from 0 to 1; the mode decides which end
                            // of the strip lights first.
                            switch (m_Settings.ModelName)
                            {
                                // With 10 lamps, lamp i gets i/10, so the fill grows from lamp 0
                                // toward the last lamp.
                                case "左边":
                                    scale = i / (float)m_LampCount;
                                    break;
                                // Distance from the center as a fraction of half the length: with
                                // 10 lamps, lamp 5 gets 0 and lamp 0 gets 1, so the fill grows
                                // outward from the middle.
                                case "中间":
                                    scale = Math.Abs(i - m_LampCount / 2f) / (m_LampCount / 2f);
                                    break;
                                // With 10 lamps, lamp 0 gets 1 and lamp 9 gets 0.1, so the fill
                                // grows from the far end back toward lamp 0.
                                case "右边":
                                    scale = 1f - i / (float)m_LampCount;
                                    break;
                                // Any other mode name leaves scale at 0, so every lamp lights
                                // whenever the level is above 0.
                                default:
                                    break;
                            }

                            // The comparison is strict: a level of 0.35 in the left mode with 10
                            // lamps lights lamps 0 to 3, and a level of 0 lights none.
                            if (scale < percent[0])
                            {
                                // The hue follows the lamp's scale at full saturation and half
                                // lightness, so lit lamps run from red at scale 0 around the color
                                // wheel.
                                m_LampGradualChange[i] = Color.FromHsla(scale, 1, 0.5);
                            }
                            else
                            {
                                //背景颜色
                                m_LampGradualChange[i] = Color.FromArgb(m_Settings.BackgroundHexColor);
                            }
                        }

                        // Called once per tick after every target has been written, so the step
                        // always works on a complete frame.
                        m_LampGradualChange.UpdateStep();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the update loop after logging, and sending continues with the
                // colors last produced.
                GlobalLogger.Error(ex, "[MusicSingleFrequencyColorLampController] 设置灯色失败");
            }
        }

        /// <summary>
        /// 音频信息收到了信息
        /// </summary>
        /// <param name="samples"></param>
        /// <param name="sampleRate"></param>
        private void OnAudioDataReceived(float[] samples, int sampleRate)
        {
            // Runs whenever the audio tap delivers a block; each call replaces the previous one,
            // and only the latest is analyzed on the next tick.
            m_Samples = samples;
            m_SampleRate = sampleRate;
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

                // Frames go out back to back, paced only by how long SendData takes; a failed send
                // is logged and retried with a new frame.
                while (token.IsCancellationRequested == false)
                {
                    try
                    {
                        await m_Controller.SendData(GetSendData());
                    }
                    catch (Exception ex)
                    {
                        GlobalLogger.Error(ex, $"[{m_Controller.DeviceDisplayName}.{nameof(MusicColorLampController)}] 发送数据失败");
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex, "[MusicColorLampController] 发送数据失败");
            }
        }

        /// <summary>
        /// 得到要发送的数据
        /// </summary>
        /// <returns></returns>
        private byte[] GetSendData()
        {
            // A zero-filled frame of three bytes per lamp keeps the device dark until audio
            // arrives.
            if (m_Samples == null || m_LampGradualChange == null)
            {
                //没数据，先返回黑色的假数据
                return new byte[m_LampCount * 3];
            }

            // Flattens each lamp's current color to bytes, passing the brightness factor, which is
            // 0.8 at the default of 80.
            return m_LampGradualChange.CurrentLampColorsList.SelectMany(x => x.ToByte(m_Settings.LedLuminairesPercentFloat)).ToArray();
        }

        /// <summary>
        /// 停止控制
        /// </summary>
        public void Stop()
        {
            // Cancelling first stops both loops at their next check; unregistering then stops
            // further audio blocks from replacing m_Samples.
            m_TokenSource?.Cancel();
            AudioTapJobs.UnRegisterCallback(OnAudioDataReceived);
        }
    }
}
