/*
 * Stores the marquee's color and lap time, and hands out a controller and an editor view bound to
 * this same instance. Values are serialized through the private JsonProperty fields while the
 * public properties are JsonIgnore, so each value is written once. Setters raise change
 * notifications only when the value differs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace DalleRo.DeviceControllers.Lamp.MarqueeColor
{
    /// <summary>
    /// 跑马灯设置
    /// </summary>
    public class MarqueeColorLampSettings : LampSettingsBase
    {
        /// <summary>
        /// 显示的名称
        /// </summary>
        public override string Name => "跑马灯";

        /// <summary>
        /// 灯光控制器
        /// </summary>
        public override ILampController LampController => new MarqueeColorLampController(this);

        /// <summary>
        /// 设置界面
        /// </summary>
        public override RenderFragment View => builder =>
        {
            // Passing this instance lets the view write edits into the object that running
            // controllers read.
            builder.OpenComponent<MarqueeColorLampSettingsView>(0);
            builder.AddAttribute(1, "Settings", this);
            builder.CloseComponent();
        };

        /// <summary>
        /// 颜色
        /// </summary>
        [JsonProperty]
        private string m_HexColor = "#FF0000";

        /// <summary>
        /// 颜色
        /// </summary>
        [JsonIgnore]
        public string HexColor
        {
            get
            {
                return m_HexColor;
            }
            set
            {
                if (m_HexColor == value)
                {
                    return;
                }
                m_HexColor = value;
                OnPropertyChanged(nameof(HexColor));
            }
        }

        /// <summary>
        /// 速率
        /// </summary>
        [JsonProperty]
        private int m_Rate = 2000;

        /// <summary>
        /// 速率
        /// </summary>
        [JsonIgnore]
        public int Rate
        {
            get
            {
                return m_Rate;
            }
            set
            {
                // The controller uses Rate as milliseconds per lap and as a divisor, so it must
                // not be zero; the editor slider keeps it between 500 and 10000.
                if (m_Rate == value)
                {
                    return;
                }
                m_Rate = value;
                OnPropertyChanged(nameof(Rate));
            }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [JsonIgnore]
        public Color Color => Color.FromArgb(HexColor);
    }
}
