using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
namespace DalleRo.DeviceControllers.Lamp.SingleColor
{
    /// <summary>
    /// Settings panel for the fixed-colour mode; it shows one colour picker bound to
    /// Settings.HexColor.
    /// </summary>
    public class SingleColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(0);
            // The label is a localizer key, so it must exist in the Localization resource.
            __builder.AddComponentParameter(1, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Localizer["颜色"])));
            __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::BootstrapBlazor.Components.ColorPicker>(3);
                __builder2.AddComponentParameter(4, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)(
#nullable restore
#line 5 "SingleColorLampSettingsView.razor.cs"
                     Settings.HexColor

#line default
#line hidden
#nullable disable
                )));
                // Picker changes go through the HexColor setter, which ignores repeats and
                // otherwise raises OnPropertyChanged.
                __builder2.AddComponentParameter(5, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => 
#nullable restore
#line 5 "SingleColorLampSettingsView.razor.cs"
                                      Settings.HexColor = __value

#line default
#line hidden
#nullable disable
                , 
#nullable restore
#line 5 "SingleColorLampSettingsView.razor.cs"
                                                            Settings.HexColor

#line default
#line hidden
#nullable disable
                ))));
                // ValueExpression names the bound property for the picker, alongside Value and
                // ValueChanged.
                __builder2.AddComponentParameter(6, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => 
#nullable restore
#line 5 "SingleColorLampSettingsView.razor.cs"
                                       Settings.HexColor

#line default
#line hidden
#nullable disable
            ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Must be set by the parent; rendering reads Settings.HexColor directly.
        /// </summary>
        [Parameter]
        public SingleColorLampSettings Settings { get; set; }
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
    }
}
