/*
 * Card component that MousePad1Controller.CardView renders, passing itself as the required
 * Controller parameter; its text comes from the injected localizer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using DalleRo.Resources.Localization;

namespace DalleRo.DeviceControllers.Devices.MousePad1;

public partial class MousePad1Card
{
    [Parameter]
    public required DeviceController Controller { get; set; }

    [Inject]
    IStringLocalizer<Localization> Localizer { get; set; }
}
