/*
 * Stores the fixed-colour mode's settings: a hex colour that is saved to JSON and parsed into a
 * Color on each read, plus the mode's name, controller factory and edit view.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
namespace DalleRo.DeviceControllers.Lamp.SingleColor;
public class SingleColorLampSettings : LampSettingsBase
{
    public override string Name => "固定";
    /// <summary>
    /// Each read creates a new controller bound to this settings instance.
    /// </summary>
    public override ILampController LampController => new SingleColorLampController(this);
    public override RenderFragment View => builder =>
    {
        builder.OpenComponent<SingleColorLampSettingsView>(0);
        builder.AddAttribute(1, nameof(SingleColorLampSettingsView.Settings), this);
        builder.CloseComponent();
    };
    [JsonProperty]
    private string m_HexColor = "#FF0000";
    [JsonIgnore]
    public string HexColor
    {
        get => m_HexColor;
        set
        {
            // Assigning the same string again does not raise a change notification.
            if (m_HexColor == value)
                return;
            m_HexColor = value;
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// There is no caching, so every read parses HexColor again.
    /// </summary>
    public Color Color => Color.FromArgb(HexColor);
}
