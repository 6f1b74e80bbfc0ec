using System;
using System.Linq;

namespace DalleRo.DeviceControllers.Lamp;

/// <summary>
/// 灯光工具类
/// </summary>
public static class LampUtility
{
    /// <summary>
    /// 最小的 LED 步长（1/256），用于将 0~1 的浮点数转换为 0~255 的 int
    /// </summary>
    public const float LedStep = 1f / 256;
    /// <summary>
    /// 默认的灯光更新周期（20ms）
    /// </summary>
    public const int LampUpdateInterval = 20;

    /// <summary>
    /// Splits samples into consecutive chunks of lampCount; 40 samples with 18 lamps give chunks of
    /// 18, 18 and 4, so the last chunk may be shorter.
    /// </summary>
    public static float[][] SplitSamples(float[] samples, int lampCount)
    {
        return
        samples
            .Select((s, i) => new { Index = i, Value = s })
            .GroupBy(x => x.Index / lampCount)
            .Select(g => g.Select(x => x.Value).ToArray())
            .ToArray();
    }
}
