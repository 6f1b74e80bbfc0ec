using System.Runtime.CompilerServices;
using DalleRo.DeviceControllers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalleRo.Tests;

static class TestSettings
{
    /// <summary>
    /// Saved settings go to a temporary folder, not the user's; the controllers are created as the
    /// program creates them.
    /// </summary>
    [ModuleInitializer]
    internal static void Start()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("dallero-tests").FullName);
        DeviceRunnerJobs.Start();
    }
}
