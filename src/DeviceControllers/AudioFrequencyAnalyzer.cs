// AudioFrequencyAnalyzer.cs (主频率带阈值动态计算 + 全白噪音过滤)
namespace DalleRo.DeviceControllers;

/// <summary>
/// Labels each of a fixed number of equal slices of a sample buffer with the band that holds its
/// strongest spectral peak. Each slice is handled on its own, with nothing carried between slices:
/// an RMS gate, then a zero-padded FFT, then a comparison of peaks across the bands.
/// </summary>
public static class AudioFrequencyAnalyzer
{
    public enum FrequencyBand
    {
        Silent,
        Low,
        Mid,
        High
    }

    [ThreadStatic]
    private static int SampleRate = 44100;
    /// <summary>
    /// Compared with a segment's RMS in the samples' own units; a segment under it is labeled
    /// Silent and the FFT is never run for it.
    /// </summary>
    private const float SilentThresholdEnergy = 0.001f;  // 静默阈值
    private const float FreqThresholdSilent = 50f;       // 音频最低下限

    // ⚙️ 人声 / 音乐的有效频率范围
    private const double AudibleMinFreq = 60;    // 有效频率下限 60 Hz
    private const double AudibleMaxFreq = 4000;  // 大部分声音的实用上限 4 kHz

    // 🔧 低、中、高频段边界（自动基于范围分为三等分 log 尺度）
    private static readonly float FreqThresholdLow = (float)Math.Pow(10, Math.Log10(AudibleMinFreq) + (Math.Log10(AudibleMaxFreq) - Math.Log10(AudibleMinFreq)) / 3);
    /// <summary>
    /// With the line above, this cuts 60–4000 Hz into three equal log-scale steps:
    /// 60·(4000/60)^(1/3) ≈ 243 Hz and 60·(4000/60)^(2/3) ≈ 986 Hz. The 4 kHz ceiling only places
    /// these two cuts, so every bin above about 986 Hz, up to Nyquist, counts as High.
    /// </summary>
    private static readonly float FreqThresholdMid = (float)Math.Pow(10, Math.Log10(AudibleMinFreq) + 2 * (Math.Log10(AudibleMaxFreq) - Math.Log10(AudibleMinFreq)) / 3);

    public static FrequencyBand[] AnalyzeSegments(float[] audioSamples, int sampleRate, int segmentCount = 18)
    {
        // Stored per thread for DetermineDominantBand, so concurrent calls on other threads with
        // other rates don't change it.
        SampleRate = sampleRate;
        int totalLength = audioSamples.Length;
        // Integer division: with 44110 samples and 18 segments, each segment gets 2450 samples and
        // the last 10 samples are never analyzed.
        int segmentLength = totalLength / segmentCount;

        FrequencyBand[] result = new FrequencyBand[segmentCount];

        for (int i = 0; i < segmentCount; i++)
        {
            int start = i * segmentLength;
            int end = Math.Min(segmentLength, totalLength - start);
            float[] segment = new float[end];
            Array.Copy(audioSamples, start, segment, 0, end);

            if (CalculateRMS(segment) < SilentThresholdEnergy)
            {
                result[i] = FrequencyBand.Silent;
                continue;
            }

            // The FFT needs a power-of-two length, so the segment is zero-padded, e.g. 2450
            // samples into 4096 slots.
            int fftSize = NextPowerOfTwo(end);
            Complex[] fftInput = new Complex[fftSize];
            for (int j = 0; j < end; j++)
                fftInput[j] = new Complex(segment[j], 0);
            for (int j = end; j < fftSize; j++)
                fftInput[j] = new Complex(0, 0);

            FFT(fftInput, false);

            // For a real input the upper half of the spectrum mirrors the lower half, so only bins
            // 0..fftSize/2-1 are kept, running from 0 Hz to just under Nyquist.
            int halfSize = fftSize / 2;
            double[] magnitudes = new double[halfSize];
            for (int j = 0; j < halfSize; j++)
                magnitudes[j] = fftInput[j].Magnitude;

            result[i] = DetermineDominantBand(magnitudes, fftSize);
        }

        return result;
    }

    private static double CalculateRMS(float[] samples)
    {
        double sum = 0;
        foreach (var v in samples)
            sum += v * v;
        return Math.Sqrt(sum / samples.Length);
    }

    /// <summary>
    /// Scores each band by its single largest bin magnitude, not by a sum. At 44100 Hz with fftSize
    /// 4096, binWidth ≈ 10.77 Hz, so bins 0–4 (including DC) are background, 5–22 (≈54–237 Hz) Low,
    /// 23–91 (≈248–980 Hz) Mid, and 92 and up High.
    /// </summary>
    private static FrequencyBand DetermineDominantBand(double[] magnitudes, int fftSize)
    {
        int binCount = magnitudes.Length;
        double binWidth = (double)SampleRate / fftSize;

        double backgroundEnergy = 0;  // <50Hz
        double lowEnergy = 0;         // >50Hz - thresholdLow
        double midEnergy = 0;         // thresholdLow ~ thresholdMid
        double highEnergy = 0;        // >thresholdMid

        for (int i = 0; i < binCount; i++)
        {
            double freq = i * binWidth;
            double mag = magnitudes[i];

            if (freq < FreqThresholdSilent)
                backgroundEnergy = Math.Max(backgroundEnergy, mag);
            else if (freq < FreqThresholdLow)
                lowEnergy = Math.Max(lowEnergy, mag);
            else if (freq < FreqThresholdMid)
                midEnergy = Math.Max(midEnergy, mag);
            else
                highEnergy = Math.Max(highEnergy, mag);
        }

        // A segment whose strongest peak at or above 50 Hz is under a tenth of the sub-50 Hz peak,
        // such as one dominated by a DC offset, is treated as Silent.
        if (Math.Max(Math.Max(lowEnergy, midEnergy), highEnergy) < backgroundEnergy * 0.1)
            return FrequencyBand.Silent;

        // Ties go to the lower band: equal Low and Mid peaks give Low, and equal Mid and High
        // peaks give Mid.
        if (lowEnergy >= midEnergy && lowEnergy >= highEnergy)
            return FrequencyBand.Low;
        else if (midEnergy >= highEnergy)
            return FrequencyBand.Mid;
        else
            return FrequencyBand.High;
    }

    /// <summary>
    /// Copies the highest set bit of n-1 into every lower bit, then adds one: 2450 → 2449 → 4095 →
    /// 4096. An exact power such as 4096 maps to itself, and 0 or 1 give 1.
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

        public Complex(double real, double imag)
        {
            Real = real;
            Imaginary = imag;
        }

        public double Magnitude => Math.Sqrt(Real * Real + Imaginary * Imaginary);

        public static Complex operator +(Complex a, Complex b) => new Complex(a.Real + b.Real, a.Imaginary + b.Imaginary);
        public static Complex operator -(Complex a, Complex b) => new Complex(a.Real - b.Real, a.Imaginary - b.Imaginary);
        public static Complex operator *(Complex a, Complex b) =>
            new Complex(a.Real * b.Real - a.Imaginary * b.Imaginary,
                        a.Real * b.Imaginary + a.Imaginary * b.Real);
    }

    /// <summary>
    /// In-place iterative radix-2 transform; the length must be a power of two, which the callers'
    /// zero-padding ensures. A forward call uses e^(-2πi/size) twiddles, and an inverse call uses
    /// their conjugates plus a final division by n.
    /// </summary>
    public static void FFT(Complex[] buffer, bool inverse)
    {
        int n = buffer.Length;
        if (n <= 1) return;

        int levels = (int)Math.Log(n, 2);
        for (int i = 0; i < n; i++)
        {
            int j = ReverseBits(i, levels);
            // Puts the input in bit-reversed order so each butterfly pass works on neighbouring
            // slots; swapping only when j > i stops each pair from being swapped back.
            if (j > i)
                (buffer[i], buffer[j]) = (buffer[j], buffer[i]);
        }

        // Each pass merges pairs of size/2-point transforms into size-point ones, for log2(n)
        // passes in all.
        for (int size = 2; size <= n; size *= 2)
        {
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
    /// Reverses the lowest bits bits of value, e.g. value 3 (011) over 3 bits gives 6 (110).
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
}
