using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using DalleRo.Components.Views.Propertes.DeviceSettings;
namespace DalleRo.DeviceControllers.Lamp.ScreenColor
{
    /// <summary>
    /// Settings panel for screen sampling; it shows one brightness slider.
    /// </summary>
    public class ScreenColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(0);
            // The label is a localizer key, so it must exist in the Localization resource.
            __builder.AddComponentParameter(1, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Localizer["亮度"])));
            __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsSlider<global::System.Int32>>(3);
                // The slider range is 1 to 100, which keeps LedLuminairesPercentFloat between 0.01
                // and 1.
                __builder2.AddComponentParameter(4, "Max", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(100)));
                __builder2.AddComponentParameter(5, "Min", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(1)));
                __builder2.AddComponentParameter(6, "Step", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(1)));
                __builder2.AddComponentParameter(7, "UnitName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Object>(
#nullable restore
#line 5 "ScreenColorLampSettingsView.razor.cs"
 "%" 
#line default
#line hidden
#nullable disable
))));
#nullable restore
#line 5 "ScreenColorLampSettingsView.razor.cs"
                // Two-way binding to LedLuminairesPercent, which the controller reads every time
                // it sends.
                __builder2.AddComponentParameter(8, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(
#line default
#line hidden
#nullable disable
Settings.LedLuminairesPercent)));
#nullable restore
#line 5 "ScreenColorLampSettingsView.razor.cs"
                                                   // Each change goes through the setter, which raises
                                                   // OnPropertyChanged.
                                                   __builder2.AddComponentParameter(9, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Settings.LedLuminairesPercent = __value, Settings.LedLuminairesPercent))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Must be supplied by the parent before the first render.
        /// </summary>
        [Parameter]
        public ScreenColorLampSettings Settings { get; set; }
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
    }
}
