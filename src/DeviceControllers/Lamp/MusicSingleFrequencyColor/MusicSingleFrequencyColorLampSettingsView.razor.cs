/*
 * Renders the settings panel for a music single-frequency colour mode as three labelled rows: a
 * model dropdown, a background colour picker and a brightness slider. Each control writes straight
 * into the Settings object passed in as a parameter. The dropdown selection lives in SelectedItem,
 * which OnInitialized seeds from Settings.ModelName and OnSelectItem replaces. Settings must be
 * set before the first render, because OnInitialized and BuildRenderTree both dereference it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using DalleRo.Components.Views.Propertes.DeviceSettings;
using static DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsDrowdown;
namespace DalleRo.DeviceControllers.Lamp.MusicSingleFrequencyColor
{
    public class MusicSingleFrequencyColorLampSettingsView : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The integer sequence numbers are fixed for each call site, so Blazor can match rows
            // between renders when it diffs the tree.
            __builder.OpenComponent<LampSettingsParametersContainer>(0);
            // The dropdown lists Settings.SupportedModelNames, and its selection is copied into
            // Settings.ModelName by OnSelectItem.
            __builder.AddComponentParameter(1, "Label", (string)Localizer["方向"]);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<LampSettingsDrowdown>(3);
                __builder2.AddComponentParameter(4, "Options", DropdownItems);
                __builder2.AddComponentParameter(5, "SelectedItem", SelectedItem);
                // Selection goes through OnSelectItem instead of a plain binding, because the
                // chosen item must be turned back into a model name string.
                __builder2.AddComponentParameter(6, "OnSelected", EventCallback.Factory.Create<DropdownItem>(this, OnSelectItem));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            // Literal whitespace text is emitted between rows.
            __builder.AddMarkupContent(7, "\n\n");
            __builder.OpenComponent<LampSettingsParametersContainer>(8);
            __builder.AddComponentParameter(9, "Label", (string)Localizer["背景颜色"]);
            __builder.AddAttribute(10, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<BootstrapBlazor.Components.ColorPicker>(11);
                __builder2.AddComponentParameter(12, "Value", Settings.BackgroundHexColor);
                // ValueChanged writes the picked string straight into Settings.BackgroundHexColor,
                // with no parsing or checking here.
                __builder2.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Settings.BackgroundHexColor = __value));
                // ValueExpression gives the picker the bound member, which Blazor's forms
                // machinery uses to identify the field.
                __builder2.AddComponentParameter(14, "ValueExpression", (Expression<Func<string>>)(() => Settings.BackgroundHexColor));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(15, "\n\n");
            __builder.OpenComponent<LampSettingsParametersContainer>(16);
            __builder.AddComponentParameter(17, "Label", (string)Localizer["亮度"]);
            __builder.AddAttribute(18, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<LampSettingsSlider<int>>(19);
                // The slider allows 1 to 100 in steps of 1, so brightness can never be set to 0
                // from this view.
                __builder2.AddComponentParameter(20, "Max", 100);
                __builder2.AddComponentParameter(21, "Min", 1);
                __builder2.AddComponentParameter(22, "Step", 1);
                __builder2.AddComponentParameter(23, "UnitName", "%");
                __builder2.AddComponentParameter(24, "Value", Settings.LedLuminairesPercent);
                __builder2.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => Settings.LedLuminairesPercent = __value));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        [Parameter]
        public DalleRo.DeviceControllers.Lamp.MusicColor.MusicSingleFrequencyColorLampSettings Settings { get; set; }
        /// <summary>
        /// This starts as a freshly built item that carries ModelName, not as one of the instances
        /// from DropdownItems.
        /// </summary>
        private DropdownItem SelectedItem { get; set; }
        /// <summary>
        /// Text and Value are both the model name, so OnSelectItem can cast Value back to string.
        /// Each read projects SupportedModelNames again.
        /// </summary>
        public List<DropdownItem> DropdownItems => Settings.SupportedModelNames.Select(e => new DropdownItem() { Text = e, Value = e }).ToList();
        [Inject]
        private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // If ModelName is null, the seeded item has null Text and Value.
            SelectedItem = new DropdownItem() { Text = Settings.ModelName, Value = Settings.ModelName };
        }
        private void OnSelectItem(DropdownItem item)
        {
            SelectedItem = item;
            // The cast throws if Value is not a string; items built by DropdownItems always carry
            // string values.
            Settings.ModelName = (string)item.Value;
        }
    }
}
