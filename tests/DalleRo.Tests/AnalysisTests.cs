/*
 * Checks the audio analysis on pure tones and the region-id reuse of the screen sampler. Each tone
 * is one second of a sine with amplitude 0.5 at 44100 samples a second.
 */
using DalleRo.DeviceControllers;
using DalleRo.Services.ScreenCollection.Base;
using DalleRo.Services.ScreenSampler;
using static DalleRo.DeviceControllers.AudioFrequencyAnalyzer;

namespace DalleRo.Tests;

public class AnalysisTests
{
    static float[] Sine(double hz) =>
        Enumerable.Range(0, 44100).Select(i => (float)(0.5 * Math.Sin(2 * Math.PI * hz * i / 44100))).ToArray();

    [Theory]
    [InlineData(0, FrequencyBand.Silent)]
    [InlineData(100, FrequencyBand.Low)]
    [InlineData(500, FrequencyBand.Mid)]
    [InlineData(2000, FrequencyBand.High)]
    public void EachSliceIsLabelledByItsLoudestBand(double hz, FrequencyBand band)
    {
        Assert.All(AnalyzeSegments(Sine(hz), 44100), b => Assert.Equal(band, b));
    }

    [Theory]
    [InlineData(490, 0.5)]
    [InlineData(8000, 1)]
    [InlineData(30, 0)]
    public void ATonesFrequencyMapsOntoALogScale(double hz, double percent)
    {
        // 490 Hz is the geometric mean of 30 and 8000, since √(30 × 8000) = √240000 ≈ 490. So on a
        // log scale where 30 Hz gives 0 and 8000 Hz gives 1, it lands half way.
        Assert.Equal(percent, AudioFrequencyAnalyzerPercent.Compute(Sine(hz), 44100, 1)[0], 0.01);
    }

    [Fact]
    public void AddRegionReusesTheLowestFreeId()
    {
        var region = new ScreenRegion { Width = 0.1f, Height = 0.1f };
        var first = ScreenSamplerJobs.AddRegion(region);
        var second = ScreenSamplerJobs.AddRegion(region);

        ScreenSamplerJobs.RemoveRegion(first);
        var third = ScreenSamplerJobs.AddRegion(region);

        Assert.NotEqual(first, second);
        Assert.Equal(first, third);
        // AddRegion and RemoveRegion are static calls on shared state, so the test removes its
        // remaining regions to leave that state as it found it.
        ScreenSamplerJobs.RemoveRegion(second);
        ScreenSamplerJobs.RemoveRegion(third);
    }
}
