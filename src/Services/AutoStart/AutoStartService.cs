/*
 * Registers MacAutoStartService as the single shared IAutoStartService in the dependency injection
 * container, so every consumer resolves the same instance.
 */
using Microsoft.Extensions.DependencyInjection;

namespace DalleRo.Services.AutoStart;

public static class AutoStartUtility
{
    public static void AddAutoStartServices(this IServiceCollection services)
    {
        services.AddSingleton<IAutoStartService, MacAutoStartService>();
    }
}

public class MacAutoStartService : IAutoStartService
{
    public void Enable()
    {

    }

    public void Disable()
    {

    }

    public bool IsEnabled()
    {
        return false;
    }
}
