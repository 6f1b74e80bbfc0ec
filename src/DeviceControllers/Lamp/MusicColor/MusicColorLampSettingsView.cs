/*
 * Editor for the audio-sampled settings, building its Blazor render tree in code. It renders four
 * labeled containers in the order high, middle, low and background color, each filled with a
 * ColorPicker from its own child fragment. Every picker shows one hex color property and writes
 * changes straight back to the shared Settings object.
 */
using System;
using System.Linq.Expressions;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using DalleRo.Components.Views.Propertes.DeviceSettings;
using DalleRo.Resources.Localization;

namespace DalleRo.DeviceControllers.Lamp.MusicColor
{
    /// <summary>
    /// 音频采样的设置界面
    /// </summary>
    public class MusicColorLampSettingsView : ComponentBase
    {
        /// <summary>
        /// 编辑的设置项
        /// </summary>
        [Parameter]
        public required MusicColorLampSettings Settings { get; set; }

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
            // Sequence numbers interleave with the child fragments, running 0 to 30 in all with
            // none repeated; keep them constant literals so Blazor's diffing matches frames across
            // renders.
            builder.OpenComponent<LampSettingsParametersContainer>(0);
            // Labels are looked up with their Chinese text as the localization key.
            builder.AddComponentParameter(1, "Label", (string)Localizer["高频颜色"]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderHighFrequencyColorPicker);
            builder.CloseComponent();
            // A newline between containers, standing in for the whitespace text that markup would
            // leave between elements.
            builder.AddMarkupContent(7, "\n");

            builder.OpenComponent<LampSettingsParametersContainer>(8);
            builder.AddComponentParameter(9, "Label", (string)Localizer["中频颜色"]);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderMiddleFrequencyColorPicker);
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\n");

            builder.OpenComponent<LampSettingsParametersContainer>(16);
            builder.AddComponentParameter(17, "Label", (string)Localizer["低频颜色"]);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)RenderLowFrequencyColorPicker);
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\n");

            builder.OpenComponent<LampSettingsParametersContainer>(24);
            builder.AddComponentParameter(25, "Label", (string)Localizer["背景颜色"]);
            builder.AddAttribute(26, "ChildContent", (RenderFragment)RenderBackgroundColorPicker);
            builder.CloseComponent();
        }

        /// <summary>
        /// 高频颜色选择
        /// </summary>
        /// <param name="builder"></param>
        private void RenderHighFrequencyColorPicker(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ColorPicker>(3);
            builder.AddComponentParameter(4, "Value", Settings.HighFrequencyHexColor);
            // The callback takes this component as receiver, so the editor re-renders after the
            // setter runs; these setters notify on every assignment.
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.HighFrequencyHexColor = value));
            // Tells the picker which property is bound, as two-way bound components expect.
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => Settings.HighFrequencyHexColor));
            builder.CloseComponent();
        }

        /// <summary>
        /// 中频颜色选择
        /// </summary>
        /// <param name="builder"></param>
        private void RenderMiddleFrequencyColorPicker(RenderTreeBuilder builder)
        {
            // Same pattern as the high-frequency picker, bound to the middle color with sequence
            // numbers 11 to 14.
            builder.OpenComponent<ColorPicker>(11);
            builder.AddComponentParameter(12, "Value", Settings.MiddleFrequencyHexColor);
            builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.MiddleFrequencyHexColor = value));
            builder.AddComponentParameter(14, "ValueExpression", (Expression<Func<string>>)(() => Settings.MiddleFrequencyHexColor));
            builder.CloseComponent();
        }

        /// <summary>
        /// 低频颜色选择
        /// </summary>
        /// <param name="builder"></param>
        private void RenderLowFrequencyColorPicker(RenderTreeBuilder builder)
        {
            // Bound to the low color with sequence numbers 19 to 22.
            builder.OpenComponent<ColorPicker>(19);
            builder.AddComponentParameter(20, "Value", Settings.LowFrequencyHexColor);
            builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.LowFrequencyHexColor = value));
            builder.AddComponentParameter(22, "ValueExpression", (Expression<Func<string>>)(() => Settings.LowFrequencyHexColor));
            builder.CloseComponent();
        }

        /// <summary>
        /// 背景颜色选择
        /// </summary>
        /// <param name="builder"></param>
        private void RenderBackgroundColorPicker(RenderTreeBuilder builder)
        {
            // Bound to the background color with sequence numbers 27 to 30; its default is black.
            builder.OpenComponent<ColorPicker>(27);
            builder.AddComponentParameter(28, "Value", Settings.BackgroundHexColor);
            builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Settings.BackgroundHexColor = value));
            builder.AddComponentParameter(30, "ValueExpression", (Expression<Func<string>>)(() => Settings.BackgroundHexColor));
            builder.CloseComponent();
        }
    }
}
