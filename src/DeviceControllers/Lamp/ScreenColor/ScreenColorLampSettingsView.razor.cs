/*
 * Renders one labelled brightness slider, from 1 to 100 percent, that writes each change into
 * Settings.LedLuminairesPercent, whose setter raises OnPropertyChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using DalleRo.Components.Views.Propertes.DeviceSettings;
namespace DalleRo.DeviceControllers.Lamp.ScreenColor
{
    public class ScreenColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(0);
            __builder.AddComponentParameter(1, "Label", (string)Localizer["亮度"]);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsSlider<int>>(3);
                __builder2.AddComponentParameter(4, "Max", 100);
                __builder2.AddComponentParameter(5, "Min", 1);
                __builder2.AddComponentParameter(6, "Step", 1);
                __builder2.AddComponentParameter(7, "UnitName", "%");
                // The slider shows the value read at render time; ValueChanged below writes the
                // new value back.
                __builder2.AddComponentParameter(8, "Value", Settings.LedLuminairesPercent);
                __builder2.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => Settings.LedLuminairesPercent = __value));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        [Parameter]
        public ScreenColorLampSettings Settings { get; set; }
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
    }
}
