/*
 * Holds the cycle speed and brightness for the hue loop effect and builds its controller and
 * settings view. Newtonsoft saves the private JsonProperty fields and ignores the public
 * properties. Their setters raise change notice on every set, even when the value is unchanged.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;

namespace DalleRo.DeviceControllers.Lamp.HueLoopColor
{
    /// <summary>
    /// 彩色循环灯
    /// </summary>
    public class HueLoopColorLampSettings : LampSettingsBase
    {
        public override string Name => "彩色循环";

        public override ILampController LampController => new HueLoopColorLampController(this);

        [JsonIgnore]
        public int Rate { get => m_Rate; set { m_Rate = value; OnPropertyChanged(nameof(Rate)); } }

        [JsonIgnore]
        public int LedLuminairesPercent { get => m_LedLuminairesPercent; set { m_LedLuminairesPercent = value; OnPropertyChanged(nameof(LedLuminairesPercent)); } }

        /// <summary>
        /// Turns the whole-number percent into a fraction, e.g. 80 becomes 0.8.
        /// </summary>
        [JsonIgnore]
        public float LedLuminairesPercentFloat => LedLuminairesPercent / 100f;

        public override RenderFragment View => builder =>
        {
            builder.OpenComponent<HueLoopColorLampSettingsView>(0);
            builder.AddAttribute(1, nameof(HueLoopColorLampSettingsView.Settings), this);
            builder.CloseComponent();
        };

        [JsonProperty]
        private int m_Rate = 2000;

        [JsonProperty]
        private int m_LedLuminairesPercent = 80;

    }
}
