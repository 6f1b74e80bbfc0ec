/*
 * Sets up the Blazor server host with Bootstrap components, localization and autostart services,
 * starts the device runner jobs, and then serves until shutdown.
 */
using DalleRo.Components;
using DalleRo.DeviceControllers;
using DalleRo.Services.AutoStart;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddBootstrapBlazor();
builder.Services.AddLocalization();
builder.Services.AddAutoStartServices();

var app = builder.Build();
app.UseStaticFiles();
app.UseAntiforgery();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

DeviceRunnerJobs.Start();
app.Run();
