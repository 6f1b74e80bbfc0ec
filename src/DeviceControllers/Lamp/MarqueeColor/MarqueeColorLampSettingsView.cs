/*
 * Editor for the marquee settings, building its Blazor render tree in code instead of markup. It
 * renders two labeled containers whose child content comes from RenderColorPicker and
 * RenderRateSlider. Each control writes its new value straight into the shared Settings object
 * through a ValueChanged callback, so a running controller sees it on its next frame or tick.
 */
using System;
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using DalleRo.Components.Views.Propertes.DeviceSettings;
using DalleRo.Resources.Localization;

namespace DalleRo.DeviceControllers.Lamp.MarqueeColor
{
    /// <summary>
    /// 跑马灯的设置界面
    /// </summary>
    public class MarqueeColorLampSettingsView : ComponentBase
    {
        /// <summary>
        /// 编辑的设置项
        /// </summary>
        [Parameter]
        public required MarqueeColorLampSettings Settings { get; set; }

        /// <summary>
        /// 本地化
        /// </summary>
        [Inject]
        private IStringLocalizer<Localization> Localizer { get; set; } = default!;

        /// <summary>
        /// 构建界面
        /// </summary>
        /// <param name="builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals, unique across this method and both child
            // fragments; keep them constant when editing so Blazor's diffing can match frames
            // across renders.
            builder.OpenComponent<LampSettingsParametersContainer>(0);
            builder.AddComponentParameter(1, "Label", (string)Localizer["颜色"]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderColorPicker);
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\n");

            builder.OpenComponent<LampSettingsParametersContainer>(8);
            builder.AddComponentParameter(9, "Label", (string)Localizer["速率"]);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderRateSlider);
            builder.CloseComponent();
        }

        /// <summary>
        /// 颜色选择
        /// </summary>
        /// <param name="builder"></param>
        private void RenderColorPicker(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ColorPicker>(3);
            builder.AddComponentParameter(4, "Value", Settings.HexColor);
            // The callback takes this component as receiver, so it re-renders after the setter
            // runs; the setter's equality check skips notification when the value is unchanged.
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.HexColor = value));
            // Tells the picker which property is bound, as two-way bound components expect.
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => Settings.HexColor));
            builder.CloseComponent();
        }

        /// <summary>
        /// 速率滑块
        /// </summary>
        /// <param name="builder"></param>
        private void RenderRateSlider(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LampSettingsSlider<int>>(11);
            // Bounds are in milliseconds per lap, with 500 the fastest and 10000 the slowest; the
            // minimum keeps Rate away from zero.
            builder.AddComponentParameter(12, "Max", 10000);
            builder.AddComponentParameter(13, "Min", 500);
            builder.AddComponentParameter(14, "Step", 10);
            builder.AddComponentParameter(15, "UnitName", (string)Localizer["毫秒"]);
            builder.AddComponentParameter(16, "Value", Settings.Rate);
            builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Settings.Rate = value));
            builder.CloseComponent();
        }
    }
}
