// AudioFrequencyAnalyzerPercent.cs  (噪声门限 + 主频对数映射)
namespace DalleRo.DeviceControllers;

/// <summary>
/// 音频分析器（百分比版）  ----已加噪声门限----
/// </summary>
public static class AudioFrequencyAnalyzerPercent
{
    /// <summary>
    /// Set at the start of each Compute call and read by GetDominantFrequency to turn bin indexes
    /// into hertz.
    /// </summary>
    private static int SampleRate = 44100;

    /* ① 噪声抑制门限 */
    private const float SilentThresholdEnergy = 0.001f;   // 整段 RMS 快速判定

    /* ② 频谱低频裁切 */
    private const float FreqThresholdSilent = 50f;          // <50 Hz 视作底噪

    /* ③ 可听频段 Hz 范围 */
    private const double AudibleMinFreq = 60;               // 查看频段下限
    /// <summary>
    /// The 60–4000 Hz span sets the log scale in MapFrequencyToLogPercent: 60 Hz maps to 0, 4000 Hz
    /// maps to 1, and values past either end are clamped.
    /// </summary>
    private const double AudibleMaxFreq = 4000;             // 上限

    /// <summary>
    /// Returns one value per segment in the range 0..1: the log-scaled position of that segment's
    /// strongest non-DC frequency. A 0 covers silent and empty segments as well as peaks at or
    /// below 60 Hz. Segments are floor(length/segmentCount) long, so any remainder samples at the
    /// end are skipped.
    /// </summary>
    public static float[] Compute(float[] audioSamples, int sampleRate, int segmentCount = 18)
    {
        SampleRate = sampleRate;
        int total = audioSamples.Length;
        int segLen = total / segmentCount;

        float[] results = new float[segmentCount];

        for (int i = 0; i < segmentCount; i++)
        {
            /* ---------- 段落内取样 ---------- */
            int start = i * segLen;
            int len = Math.Min(segLen, total - start);
            // Reached when the buffer holds fewer samples than there are segments (segLen 0);
            // skipping here keeps CalculateRMS from dividing by a zero length.
            if (len <= 0)
            {
                results[i] = 0f;
                continue;
            }

            float[] segment = new float[len];
            Array.Copy(audioSamples, start, segment, 0, len);

            /* ---------- RMS 噪声检测 ---------- */
            if (CalculateRMS(segment) < SilentThresholdEnergy)
            {
                results[i] = 0;          // 该段视作静音
                continue;
            }

            /* ---------- FFT ---------- */
            int fftSize = NextPowerOfTwo(len);
            // Zero-padding to the power-of-two size adds interpolated bins without adding any
            // signal.
            var fftValues = new Complex[fftSize];
            for (int j = 0; j < len; j++)
                fftValues[j] = new Complex(segment[j], 0);
            for (int j = len; j < fftSize; j++)
                fftValues[j] = new Complex(0, 0);

            FFT(fftValues, false);

            // For real input, bins at or above fftSize/2 mirror the lower half and are dropped.
            int halfSize = fftSize / 2;
            double[] magnitudes = new double[halfSize];
            for (int k = 0; k < halfSize; k++)
                magnitudes[k] = fftValues[k].Magnitude;

            /* ---------- 主频 → 0–100 % ---------- */
            double domFreq = GetDominantFrequency(magnitudes, fftSize);
            // E.g. a peak at bin 46, with 44100 Hz and fftSize 4096, is ≈495 Hz and maps to about
            // 0.50.
            float percent = MapFrequencyToLogPercent(domFreq);

            results[i] = percent;
        }

        return results;
    }

    private static double CalculateRMS(float[] samples)
    {
        double sumSq = 0;
        foreach (var v in samples) sumSq += v * v;
        return Math.Sqrt(sumSq / samples.Length);
    }

    /// <summary>
    /// 抽取幅度最大的非零频率
    /// </summary>
    private static double GetDominantFrequency(double[] magnitudes, int fftSize)
    {
        int n = magnitudes.Length;
        double binWidth = (double)SampleRate / fftSize;

        // Starts at bin 1 to skip DC. The strict > keeps the lowest bin on ties, and an all-zero
        // spectrum leaves index 0, which gives 0 Hz.
        int maxIndex = 0;
        double maxMag = 0;
        for (int i = 1; i < n; i++)          // i=0 是直流分量
        {
            double mag = magnitudes[i];
            if (mag > maxMag)
            {
                maxMag = mag;
                maxIndex = i;
            }
        }
        // The result moves in binWidth steps, about 10.77 Hz at 44100 Hz with fftSize 4096.
        return maxIndex * binWidth;
    }

    /// <summary>
    /// ★ Hz → (log10) → 0-1 ★
    /// </summary>
    private static float MapFrequencyToLogPercent(double freq)
    {
        // Frequencies from 50 to 60 Hz pass this check but clamp to 60 Hz and still return 0, so
        // any peak up to 60 Hz yields 0.
        if (freq < FreqThresholdSilent)          // ① 低于底噪
            return 0f;

        double clamped = Math.Clamp(freq, AudibleMinFreq, AudibleMaxFreq);

        double logMin = Math.Log10(AudibleMinFreq);
        double logMax = Math.Log10(AudibleMaxFreq);
        // Linear in log10: 60·(4000/60)^0.5 ≈ 490 Hz gives t = 0.5.
        double t = (Math.Log10(clamped) - logMin) / (logMax - logMin);

        if (t < 0) t = 0;
        if (t > 1) t = 1;

        return (float)t;
    }

    #region 基础 FFT 与辅助

    /// <summary>
    /// Same bit-smearing round-up as in the band analyzer: 1000 → 999 → 1023 → 1024.
    /// </summary>
    private static int NextPowerOfTwo(int n)
    {
        if (n <= 1) return 1;
        n--;
        n |= n >> 1;
        n |= n >> 2;
        n |= n >> 4;
        n |= n >> 8;
        n |= n >> 16;
        return n + 1;
    }

    public struct Complex
    {
        public double Real;
        public double Imaginary;
        public Complex(double real, double imag) { Real = real; Imaginary = imag; }
        public double Magnitude => Math.Sqrt(Real * Real + Imaginary * Imaginary);

        public static Complex operator +(Complex a, Complex b) =>
            new Complex(a.Real + b.Real, a.Imaginary + b.Imaginary);
        public static Complex operator -(Complex a, Complex b) =>
            new Complex(a.Real - b.Real, a.Imaginary - b.Imaginary);
        public static Complex operator *(Complex a, Complex b) =>
            new Complex(a.Real * b.Real - a.Imaginary * b.Imaginary,
                        a.Real * b.Imaginary + a.Imaginary * b.Real);
    }

    /// <summary>
    /// The length must be a power of two; Compute ensures this by padding up to NextPowerOfTwo.
    /// </summary>
    public static void FFT(Complex[] buffer, bool inverse)
    {
        int n = buffer.Length;
        if (n <= 1) return;

        int levels = (int)Math.Log(n, 2);
        for (int i = 0; i < n; i++)
        {
            int j = ReverseBits(i, levels);
            if (j > i) (buffer[i], buffer[j]) = (buffer[j], buffer[i]);
        }

        for (int size = 2; size <= n; size *= 2)
        {
            // Forward passes rotate by −2π/size and inverse passes by +2π/size; inverse results
            // are then scaled by 1/n at the end.
            double angle = 2 * Math.PI / size * (inverse ? 1 : -1);
            Complex wStep = new Complex(Math.Cos(angle), Math.Sin(angle));

            for (int start = 0; start < n; start += size)
            {
                Complex w = new Complex(1, 0);
                for (int j = 0; j < size / 2; j++)
                {
                    Complex t = buffer[start + j];
                    Complex u = buffer[start + j + size / 2] * w;
                    buffer[start + j] = t + u;
                    buffer[start + j + size / 2] = t - u;
                    w *= wStep;
                }
            }
        }

        if (inverse)
        {
            for (int i = 0; i < n; i++)
                buffer[i] = new Complex(buffer[i].Real / n, buffer[i].Imaginary / n);
        }
    }

    /// <summary>
    /// Example: value 6 (110) reversed over 3 bits gives 3 (011).
    /// </summary>
    private static int ReverseBits(int value, int bits)
    {
        int reversed = 0;
        for (int i = 0; i < bits; i++)
        {
            reversed = (reversed << 1) | (value & 1);
            value >>= 1;
        }
        return reversed;
    }
    #endregion
}
