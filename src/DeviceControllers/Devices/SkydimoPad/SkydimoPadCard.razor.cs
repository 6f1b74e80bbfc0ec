/*
 * Card component code-behind holding a required DeviceController parameter and an injected
 * localizer for its markup text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using DalleRo.Resources.Localization;

namespace DalleRo.DeviceControllers.Devices.SkydimoPad;

public partial class SkydimoPadCard
{
    [Parameter]
    public required DeviceController Controller { get; set; }

    [Inject]
    IStringLocalizer<Localization> Localizer { get; set; }
}
