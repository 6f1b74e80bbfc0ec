/*
 * Renders one labelled slider that edits Settings.Rate in milliseconds, and each change is written
 * straight to the Settings object passed in as a parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using DalleRo.Components.Views.Propertes.DeviceSettings;
namespace DalleRo.DeviceControllers.Lamp.RedToGreen
{
    public class RedToGreenColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<LampSettingsParametersContainer>(0);
            __builder.AddComponentParameter(1, "Label", (string)Localizer["速率"]);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<LampSettingsSlider<int>>(3);
                // The range is 500 to 3000 in steps of 10, which gives 251 possible values: 500,
                // 510, …, 3000.
                __builder2.AddComponentParameter(4, "Max", 3000);
                __builder2.AddComponentParameter(5, "Min", 500);
                __builder2.AddComponentParameter(6, "Step", 10);
                __builder2.AddComponentParameter(7, "UnitName", "毫秒");
                __builder2.AddComponentParameter(8, "Value", Settings.Rate);
                // There is no ValueExpression here, so the slider gets only the value and its
                // change callback.
                __builder2.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => Settings.Rate = __value));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        [Parameter]
        public DalleRo.DeviceControllers.Lamp.BreatheColor.RedToGreenColorLampSettings Settings { get; set; }
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
    }
}
