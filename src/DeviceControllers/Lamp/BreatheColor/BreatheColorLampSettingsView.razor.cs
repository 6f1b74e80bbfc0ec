/*
 * Renders two labelled rows of breathe color settings: a color picker bound to Settings.HexColor
 * and an integer slider bound to Settings.Rate. Each row is a LampSettingsParametersContainer
 * whose ChildContent holds the control. Each control writes its changes straight back into the
 * shared Settings object through its ValueChanged callback.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.Extensions.Localization;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using DalleRo.Components.Views.Propertes.DeviceSettings;
using DalleRo.DeviceControllers.Lamp.BreatheColor;

namespace DalleRo.DeviceControllers.Lamp.BreatheColor;

public partial class BreatheColorLampSettingsView : Microsoft.AspNetCore.Components.ComponentBase
{
	protected override void BuildRenderTree (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// The integer arguments are render tree sequence numbers, and each must stay fixed for its
		// position so Blazor can diff one render against the next.
		__builder.OpenComponent<LampSettingsParametersContainer>(0);
		__builder.AddComponentParameter(1, "Label", (string)Localizer["颜色"]);
		__builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 => {
			__builder2.OpenComponent<ColorPicker>(3);
			__builder2.AddComponentParameter(4, "Value", Settings.HexColor);
			// This is the write half of a two-way binding: the picker's new hex string replaces
			// Settings.HexColor.
			__builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => Settings.HexColor = __value));
			// ValueExpression names the bound property, Settings.HexColor, for the picker.
			__builder2.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => Settings.HexColor));
			__builder2.CloseComponent();
		}));
		__builder.CloseComponent();
		__builder.AddMarkupContent(7, "\n");
		__builder.OpenComponent<LampSettingsParametersContainer>(8);
		__builder.AddComponentParameter(9, "Label", (string)Localizer["速率"]);
		__builder.AddAttribute(10, "ChildContent", (RenderFragment)(__builder2 => {
			__builder2.OpenComponent<LampSettingsSlider<int>>(11);
			// Rate runs from 500 to 2000 milliseconds in steps of 10, which gives 151 selectable
			// values.
			__builder2.AddComponentParameter(12, "Max", 2000);
			__builder2.AddComponentParameter(13, "Min", 500);
			__builder2.AddComponentParameter(14, "Step", 10);
			__builder2.AddComponentParameter(15, "UnitName", "毫秒");
			__builder2.AddComponentParameter(16, "Value", Settings.Rate);
			__builder2.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => Settings.Rate = __value));
			__builder2.CloseComponent();
		}));
		__builder.CloseComponent();
}
}
