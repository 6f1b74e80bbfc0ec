/*
 * Settings for the single-frequency audio mode: a fill mode name, a background color and an LED
 * brightness percent. They persist through private JsonProperty fields behind JsonIgnore
 * properties that raise change notifications on every set. It hands out a new
 * MusicSingleFrequencyColorLampController bound to this instance, plus an editor view.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using DalleRo.AudioTap;
using DalleRo.DeviceControllers.Lamp.MusicSingleFrequencyColor;

namespace DalleRo.DeviceControllers.Lamp.MusicColor
{
    /// <summary>
    /// 单频谱颜色灯的设置项
    /// </summary>
    public class MusicSingleFrequencyColorLampSettings : LampSettingsBase
    {
        /// <summary>
        /// 显示的名称
        /// </summary>
        public override string Name => "音频采样(活跃)";

        /// <summary>
        /// 灯光控制器
        /// </summary>
        public override ILampController LampController => new MusicSingleFrequencyColorLampController(this);

        /// <summary>
        /// 模块名称
        /// </summary>
        [JsonProperty]
        private string m_ModelName = "左边";

        /// <summary>
        /// 模块名称
        /// </summary>
        [JsonIgnore]
        public string ModelName
        {
            // The controller recognizes only the three names in SupportedModelNames; any other
            // value makes every lamp light whenever the audio level is above 0.
            get { return m_ModelName; }
            set
            {
                m_ModelName = value;
                OnPropertyChanged(nameof(ModelName));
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

        /// <summary>
        /// LED灯珠亮度
        /// </summary>
        [JsonProperty]
        private int m_LedLuminairesPercent = 80;

        /// <summary>
        /// LED灯珠亮度
        /// </summary>
        [JsonIgnore]
        public int LedLuminairesPercent
        {
            get { return m_LedLuminairesPercent; }
            // No range check here; the value is divided by 100 to give the brightness factor.
            set { m_LedLuminairesPercent = value; OnPropertyChanged(nameof(LedLuminairesPercent)); }
        }

        /// <summary>
        /// Brightness as a fraction: the default 80 becomes 0.8, which the controller passes to
        /// each color's byte conversion.
        /// </summary>
        [JsonIgnore]
        public float LedLuminairesPercentFloat
        {
            get { return LedLuminairesPercent / 100f; }
        }

        /// <summary>
        /// 支持的模块名称
        /// </summary>
        public IReadOnlyList<string> SupportedModelNames => ["左边", "右边", "中间"];

        /// <summary>
        /// 设置界面
        /// </summary>
        public override RenderFragment View => builder =>
        {
            // Passing this instance lets the editor change the object a running controller reads.
            builder.OpenComponent<MusicSingleFrequencyColorLampSettingsView>(0);
            builder.AddAttribute(1, "Settings", this);
            builder.CloseComponent();
        };
    }
}
