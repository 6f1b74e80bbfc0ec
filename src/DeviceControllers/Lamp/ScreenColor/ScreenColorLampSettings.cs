/*
 * Holds the screen-sampling mode's settings: the mode's display name, a factory for a controller
 * bound to these settings, the view that edits them and a brightness percent that is saved to
 * JSON.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
namespace DalleRo.DeviceControllers.Lamp.ScreenColor;
public class ScreenColorLampSettings : LampSettingsBase
{
    public override string Name => "屏幕采样";
    /// <summary>
    /// Each read creates a new controller that shares this settings instance.
    /// </summary>
    public override ILampController LampController => new ScreenColorLampController(this);
    public override RenderFragment View => builder =>
    {
        builder.OpenComponent<ScreenColorLampSettingsView>(0);
        builder.AddAttribute(1, nameof(ScreenColorLampSettingsView.Settings), this);
        builder.CloseComponent();
    };
    /// <summary>
    /// Only the backing field is serialized, so loading from JSON sets the field directly and does
    /// not raise OnPropertyChanged.
    /// </summary>
    [JsonProperty]
    private int m_LedLuminairesPercent = 80;
    [JsonIgnore]
    public int LedLuminairesPercent
    {
        get => m_LedLuminairesPercent;
        set
        {
            m_LedLuminairesPercent = value;
            OnPropertyChanged();
        }
    }
    [JsonIgnore]
    public float LedLuminairesPercentFloat => m_LedLuminairesPercent / 100f;
}
