using Microsoft.Extensions.DependencyInjection;
using DalleRo.Services.ScreenSampler.Mac;

namespace DalleRo.Services.ScreenCollection.Base;

/// <summary>
/// Registers MacScreenSamplerService as a singleton IScreenSamplerService on the MAUI builder's
/// services, so all resolvers share one sampler instance.
/// </summary>
public static class ScreenSamplerUtility
{
    /// <summary>添加屏幕采样服务</summary>
    public static void AddScreenCollectionServices(this Microsoft.Maui.Hosting.MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IScreenSamplerService, MacScreenSamplerService>();
    }
}
