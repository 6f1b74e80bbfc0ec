/*
 * Shares one lazily created sampler across callers: regions are added under the lowest free id,
 * and removing the last region disposes the sampler so the next access builds a new one.
 */
using DalleRo.Services.ScreenCollection.Base;
using DalleRo.Services.ScreenSampler.Mac;

namespace DalleRo.Services.ScreenSampler;

[System.Runtime.Versioning.SupportedOSPlatform("MacOS13.0")]
public static class ScreenSamplerJobs {
    private static IScreenSamplerService s_SamplerService;
    public static IScreenSamplerService SamplerService {
        get
        {
            if (s_SamplerService == null) {
                s_SamplerService = new MacScreenSamplerService();
            }
            return s_SamplerService;
        }
    }

    public static void SetRegion(uint id, ScreenRegion region) {
        SamplerService.SetRegion(id, region);
    }

    public static uint AddRegion(ScreenRegion region) {
        uint id = 0;
        // Takes the lowest unused id below 100000; with 0 and 1 taken, id becomes 2, and if every
        // id is taken it stays 0.
        for (uint i = 0; i < 100000; i++) {
            if (!SamplerService.RegionMap.ContainsKey(i)) {
                id = i;
                break;
            }
        }

        SamplerService.Start();
        SamplerService.SetRegion(id, region);
        return id;
    }

    public static void RemoveRegion(uint id) {
        SamplerService.RemoveRegion(id);

        // when no regions are left, release the sampler.
        if (SamplerService.RegionMap.Count <= 0) {
            SamplerService.Dispose();
            // Clearing the field makes the getter create a new sampler on its next call.
            s_SamplerService = null;
        }
    }
}
