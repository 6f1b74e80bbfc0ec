using System.Runtime.CompilerServices;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalleRo.Tests;

static class TestSettings
{
    /// <summary>
    /// Saved settings go to a temporary folder, not the user's.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryApplicationData()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("dallero-tests").FullName);
    }
}
