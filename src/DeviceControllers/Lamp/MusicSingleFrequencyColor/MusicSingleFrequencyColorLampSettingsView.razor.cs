using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using static DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown;
namespace DalleRo.DeviceControllers.Lamp.MusicSingleFrequencyColor
{
    /// <summary>
    /// Settings panel for music single-frequency mode: a model dropdown, a background colour picker
    /// and a brightness slider.
    /// </summary>
    public class MusicSingleFrequencyColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(0);
            // The dropdown lists Settings.SupportedModelNames, and its selection is copied into
            // Settings.ModelName by m_OnSelectItem.
            __builder.AddComponentParameter(1, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Localizer["方向"])));
            __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown>(3);
                // DropdownItems builds a new list on every read, so each render passes freshly
                // created items rather than the same instances.
                __builder2.AddComponentParameter(4, "Options", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IReadOnlyList<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown.DropdownItem>>((global::System.Collections.Generic.IReadOnlyList<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown.DropdownItem>)(
#nullable restore
#line 5 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                                                                                                                        DropdownItems

#line default
#line hidden
#nullable disable
                                                                                                                        )));
                // SelectedItem is a separate object from the entries in Options; the dropdown gets
                // it as given and does not look it up in the list.
                __builder2.AddComponentParameter(5, "SelectedItem", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown.DropdownItem>(
#nullable restore
#line 5 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                                                SelectedItem

#line default
#line hidden
#nullable disable
                ));
                // Selection goes through m_OnSelectItem instead of a plain binding, because the
                // chosen item must be turned back into a model name string.
                __builder2.AddComponentParameter(6, "OnSelected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown.DropdownItem>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown.DropdownItem>(this, 
#nullable restore
#line 5 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                                                                                                           m_OnSelectItem

#line default
#line hidden
#nullable disable
                )));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            // Sequence numbers keep increasing across sibling blocks; renumbering them would
            // change how the renderer diffs these nodes.
            __builder.AddMarkupContent(7, "\n\n");
            __builder.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(8);
            __builder.AddComponentParameter(9, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Localizer["背景颜色"])));
            __builder.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::BootstrapBlazor.Components.ColorPicker>(11);
                // The colour picker binds to the hex string, and this is what the controller later
                // parses with Color.FromArgb.
                __builder2.AddComponentParameter(12, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)(
#nullable restore
#line 10 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                     Settings.BackgroundHexColor

#line default
#line hidden
#nullable disable
                )));
                __builder2.AddComponentParameter(13, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => 
#nullable restore
#line 10 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                                      Settings.BackgroundHexColor = __value

#line default
#line hidden
#nullable disable
                , 
#nullable restore
#line 10 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                                                                              Settings.BackgroundHexColor

#line default
#line hidden
#nullable disable
                ))));
                // ValueExpression tells the picker which property it edits; it sits alongside the
                // Value/ValueChanged pair.
                __builder2.AddComponentParameter(14, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => 
#nullable restore
#line 10 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                                       Settings.BackgroundHexColor

#line default
#line hidden
#nullable disable
            ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(15, "\n\n");
            __builder.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(16);
            __builder.AddComponentParameter(17, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(Localizer["亮度"])));
            __builder.AddAttribute(18, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsSlider<global::System.Int32>>(19);
                // Brightness runs from 1 to 100 percent, so the slider can never pick 0.
                __builder2.AddComponentParameter(20, "Max", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(100)));
                __builder2.AddComponentParameter(21, "Min", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(1)));
                __builder2.AddComponentParameter(22, "Step", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(1)));
                __builder2.AddComponentParameter(23, "UnitName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>((global::System.String)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Object>(
#nullable restore
#line 15 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
 "%" 
#line default
#line hidden
#nullable disable
))));
#nullable restore
#line 15 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                // Writes go straight to Settings.LedLuminairesPercent through the callback that
                // follows.
                __builder2.AddComponentParameter(24, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(
#line default
#line hidden
#nullable disable
Settings.LedLuminairesPercent)));
#nullable restore
#line 15 "MusicSingleFrequencyColorLampSettingsView.razor.cs"
                                                   __builder2.AddComponentParameter(25, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Settings.LedLuminairesPercent = __value, Settings.LedLuminairesPercent))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning disable 1591
        [Parameter]
        public DalleRo.DeviceControllers.Lamp.MusicColor.MusicSingleFrequencyColorLampSettings Settings { get; set; }
        private DropdownItem SelectedItem { get; set; }
        /// <summary>
        /// Text and Value are both the model name, so m_OnSelectItem can cast Value back to string.
        /// Each read projects SupportedModelNames again.
        /// </summary>
        public List<DropdownItem> DropdownItems => Settings.SupportedModelNames.Select(e => new DropdownItem() { Text = e, Value = e }).ToList();
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
        /// <summary>
        /// The selection is seeded from the saved ModelName so the dropdown opens on the current
        /// model.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // If ModelName is not in SupportedModelNames, this still builds an item holding that
            // name.
            SelectedItem = new DropdownItem() { Text = Settings.ModelName, Value = Settings.ModelName };
        }
        /// <summary>
        /// Updates the local selection and the settings together so the dropdown and the stored
        /// model stay in step.
        /// </summary>
        private void m_OnSelectItem(DropdownItem item)
        {
            SelectedItem = item;
            // The cast assumes Value is a string, which holds for every item built in
            // DropdownItems.
            Settings.ModelName = (string)item.Value;
        }
    }
}
#pragma warning restore 1591
