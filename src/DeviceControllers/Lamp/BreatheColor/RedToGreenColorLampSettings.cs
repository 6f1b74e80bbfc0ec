/*
 * Holds the sweep speed for the red-to-green effect and builds its controller and settings view.
 * Newtonsoft saves only the private JsonProperty fields. Rate raises change notice only when its
 * value changes, and the controller reads Rate before every step, so edits apply while it runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using DalleRo.DeviceControllers.Lamp.RedToGreen;

namespace DalleRo.DeviceControllers.Lamp.BreatheColor
{
    /// <summary>
    /// 红到绿 灯
    /// </summary>
    public class RedToGreenColorLampSettings : LampSettingsBase
    {
        public override string Name => "红到绿";

        public override ILampController LampController => new RedToGreenColorLampController(this);

        public override RenderFragment View => builder =>
        {
            builder.OpenComponent<RedToGreenColorLampSettingsView>(0);
            builder.AddAttribute(1, nameof(RedToGreenColorLampSettingsView.Settings), this);
            builder.CloseComponent();
        };

        [JsonIgnore]
        public int Rate { get => m_Rate; set { if (m_Rate == value) return; m_Rate = value; OnPropertyChanged(nameof(Rate)); } }

        [JsonProperty]
        private string m_HexColor = "#FF0000";

        [JsonProperty]
        private int m_Rate = 2000;

    }
}
