using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
namespace DalleRo.DeviceControllers.Lamp.RedToGreen
{
    /// <summary>
    /// Settings panel for the red-to-green mode; it shows a single slider bound to Settings.Rate.
    /// </summary>
    public class RedToGreenColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(0);
            // The label text is looked up through the injected localizer, so the key string must
            // match an entry in the Localization resource.
            __builder.AddComponentParameter(1, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Localizer["速率"])));
            __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsSlider<global::System.Int32>>(3);
                // The slider keeps Rate between 500 and 3000 in steps of 10, for example 500, 510,
                // 520 and so on; the setting itself is not clamped here.
                __builder2.AddComponentParameter(4, "Max", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(3000)));
                __builder2.AddComponentParameter(5, "Min", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(500)));
                __builder2.AddComponentParameter(6, "Step", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(10)));
                __builder2.AddComponentParameter(7, "UnitName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Object>(
#nullable restore
#line 5 "RedToGreenColorLampSettingsView.razor.cs"
 "毫秒" 
#line default
#line hidden
#nullable disable
))));
#nullable restore
#line 5 "RedToGreenColorLampSettingsView.razor.cs"
                // Value and ValueChanged together form a two-way binding, so moving the slider
                // writes straight into the shared settings object.
                __builder2.AddComponentParameter(8, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(
#line default
#line hidden
#nullable disable
Settings.Rate)));
#nullable restore
#line 5 "RedToGreenColorLampSettingsView.razor.cs"
                                         // The callback receives the new int and stores it on
                                         // Settings, which means any controller reading this
                                         // object sees the change.
                                         __builder2.AddComponentParameter(9, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Settings.Rate = __value, Settings.Rate))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Supplied by the parent fragment; rendering reads Settings.Rate, so it must be set before
        /// the first render.
        /// </summary>
        [Parameter]
        public DalleRo.DeviceControllers.Lamp.BreatheColor.RedToGreenColorLampSettings Settings { get; set; }
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
    }
}
