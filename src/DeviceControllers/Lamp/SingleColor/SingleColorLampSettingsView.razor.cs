/*
 * Renders one labelled colour picker bound two-way to Settings.HexColor, and each pick is written
 * straight into the settings object passed in as a parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using DalleRo.Components.Views.Propertes.DeviceSettings;
namespace DalleRo.DeviceControllers.Lamp.SingleColor
{
    public class SingleColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<LampSettingsParametersContainer>(0);
            __builder.AddComponentParameter(1, "Label", (string)Localizer["颜色"]);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<ColorPicker>(3);
                __builder2.AddComponentParameter(4, "Value", Settings.HexColor);
                // The HexColor setter ignores an unchanged value, so picking the same colour again
                // raises no notification.
                __builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Settings.HexColor = __value));
                __builder2.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => Settings.HexColor));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        [Parameter]
        public SingleColorLampSettings Settings { get; set; }
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
    }
}
