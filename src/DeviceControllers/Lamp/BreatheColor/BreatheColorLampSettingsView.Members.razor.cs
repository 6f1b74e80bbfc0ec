/*
 * Members of the breathe color settings view: the bound settings object, which the parent
 * supplies, and the injected localizer that the render tree uses for its labels.
 */
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Json;

namespace DalleRo.DeviceControllers.Lamp.BreatheColor;

public partial class BreatheColorLampSettingsView
{
    [Parameter]
    public BreatheColorLampSettings Settings { get; set; }

    [Inject]
    private IStringLocalizer<DalleRo.Resources.Localization.Localization> Localizer { get; set; }
    
    /// <summary>
    /// Writes the color straight into Settings, so Settings must be set before this is called.
    /// </summary>
    private void SetHexColor(string value)
    {
        Settings.HexColor = value;
    }
}
