/*
 * Holds the color and speed for the breathing effect and builds its controller and settings view.
 * Newtonsoft saves the private fields marked JsonProperty, not the JsonIgnore properties, so the
 * stored keys are m_HexColor and m_Rate. The setters raise change notice only when the value
 * differs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace DalleRo.DeviceControllers.Lamp.BreatheColor
{
    /// <summary>
    /// 呼吸灯
    /// </summary>
    public class BreatheColorLampSettings : LampSettingsBase
    {
        public override string Name => "呼吸灯";

        /// <summary>
        /// Each read returns a new controller bound to this settings object. The controller reads
        /// Rate each tick and Color each frame, so later edits show while it runs.
        /// </summary>
        public override ILampController LampController => new BreatheColorLampController(this);

        public override RenderFragment View => builder =>
        {
            builder.OpenComponent<BreatheColorLampSettingsView>(0);
            builder.AddAttribute(1, nameof(BreatheColorLampSettingsView.Settings), this);
            builder.CloseComponent();
        };

        [JsonIgnore]
        public string HexColor { get => m_HexColor; set { if (m_HexColor == value) return; m_HexColor = value; OnPropertyChanged(nameof(HexColor)); } }

        [JsonIgnore]
        public int Rate { get => m_Rate; set { if (m_Rate == value) return; m_Rate = value; OnPropertyChanged(nameof(Rate)); } }

        [JsonIgnore]
        public Color Color => Color.FromArgb(HexColor);

        [JsonProperty]
        private string m_HexColor = "#FF0000";

        [JsonProperty]
        private int m_Rate = 2000;

    }
}
