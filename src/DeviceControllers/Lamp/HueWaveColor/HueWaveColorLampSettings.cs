/*
 * Holds the wave speed and brightness for the hue wave effect and builds its controller and
 * settings view. Newtonsoft stores the private JsonProperty fields, not the JsonIgnore properties.
 * The setters raise change notice on every assignment. The controller reads these values each tick
 * and frame, so edits apply while it runs.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;

namespace DalleRo.DeviceControllers.Lamp.HueWaveColor
{
    /// <summary>
    /// 彩色波纹灯
    /// </summary>
    public class HueWaveColorLampSettings : LampSettingsBase
    {
        public override string Name => "彩色波纹";

        /// <summary>
        /// Each read makes a new controller tied to this settings object.
        /// </summary>
        public override ILampController LampController => new HueWaveColorLampController(this);

        [JsonIgnore]
        public int Rate { get => m_Rate; set { m_Rate = value; OnPropertyChanged(nameof(Rate)); } }

        [JsonIgnore]
        public int LedLuminairesPercent { get => m_LedLuminairesPercent; set { m_LedLuminairesPercent = value; OnPropertyChanged(nameof (LedLuminairesPercent)); } }

        [JsonIgnore]
        public float LedLuminairesPercentFloat => LedLuminairesPercent / 100f;

        public override RenderFragment View => builder =>
        {
            builder.OpenComponent<HueWaveColorLampSettingsView>(0);
            builder.AddAttribute(1, nameof(HueWaveColorLampSettingsView.Settings), this);
            builder.CloseComponent();
        };

        [JsonProperty]
        private int m_Rate = 2000;

        [JsonProperty]
        private int m_LedLuminairesPercent = 80;


    }
}
