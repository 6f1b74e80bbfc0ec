using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.Extensions.Localization;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using DalleRo.DeviceControllers.Lamp.BreatheColor;

namespace DalleRo.DeviceControllers.Lamp.BreatheColor;

public partial class BreatheColorLampSettingsView : Microsoft.AspNetCore.Components.ComponentBase
{
	protected override void BuildRenderTree (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		// Sequence numbers 0 to 17 must stay unique and in this order; Blazor diffs the render
		// tree by them between renders.
		__builder.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(0);
		__builder.AddComponentParameter(1, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>((System.String)((global::Microsoft.Extensions.Localization.IStringLocalizer)Localizer)["颜色"]));
		__builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.OpenComponent<global::BootstrapBlazor.Components.ColorPicker>(3);
			// Two-way binding: the picker shows Settings.HexColor and writes each change straight
			// back into the same settings object.
			__builder2.AddComponentParameter(4, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Settings.HexColor));
			__builder2.AddComponentParameter(5, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (__value) => { Settings.HexColor = __value; }, Settings.HexColor))));
			// ValueExpression points at Settings.HexColor by reflection on the getters, so
			// renaming Settings or HexColor breaks this at render time, not at compile time.
			__builder2.AddComponentParameter(6, "ValueExpression", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(global::System.Linq.Expressions.Expression.Lambda<global::System.Func<System.String>>(global::System.Linq.Expressions.Expression.Property(global::System.Linq.Expressions.Expression.Property(global::System.Linq.Expressions.Expression.Constant(this), typeof(global::DalleRo.DeviceControllers.Lamp.BreatheColor.BreatheColorLampSettingsView).GetMethod("get_Settings", new global::System.Type[]{})), typeof(global::DalleRo.DeviceControllers.Lamp.BreatheColor.BreatheColorLampSettings).GetMethod("get_HexColor", new global::System.Type[]{})), new global::System.Linq.Expressions.ParameterExpression[]{})));
			__builder2.CloseComponent();
		}));
		__builder.CloseComponent();
		__builder.AddMarkupContent(7, "\n");
		__builder.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsParametersContainer>(8);
		__builder.AddComponentParameter(9, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>((System.String)((global::Microsoft.Extensions.Localization.IStringLocalizer)Localizer)["速率"]));
		__builder.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			// The rate slider only offers 500 to 2000 milliseconds in steps of 10, for example
			// 500, 510, and so on up to 2000.
			__builder2.OpenComponent<global::DalleRo.Components.Views.Propertes.DeviceSettings.LampSettingsSlider<System.Int32>>(11);
			__builder2.AddComponentParameter(12, "Max", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(2000));
			__builder2.AddComponentParameter(13, "Min", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(500));
			__builder2.AddComponentParameter(14, "Step", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(10));
			// The unit label is passed as a literal, unlike the localized labels above.
			__builder2.AddComponentParameter(15, "UnitName", (object)"毫秒");
			__builder2.AddComponentParameter(16, "Value", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(Settings.Rate));
			// Each slider change writes Settings.Rate directly, so anything else holding the same
			// settings instance sees the new rate at once.
			__builder2.AddComponentParameter(17, "ValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (__value) => { Settings.Rate = __value; }, Settings.Rate))));
			__builder2.CloseComponent();
		}));
		__builder.CloseComponent();
}
}
