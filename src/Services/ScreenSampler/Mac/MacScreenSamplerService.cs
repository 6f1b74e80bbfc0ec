/*
 * Samples the average colors of normalized screen regions from frames delivered by the shared
 * capture, and raises one event per region on the main thread. Start claims screen sampling from
 * CaptureManager and subscribes OnScreenFrame; Dispose unsubscribes and releases that claim. Each
 * frame must pass a busy flag and a 50 ms throttle. The region map is then snapshotted under its
 * lock, each region is turned into pixel bounds by TryClampRegion, and its pixels are averaged by
 * SampleAverageColorFastRegion. SetRegion, RemoveRegion and ExistRegion take the same lock, so
 * callers may edit regions while frames are being processed.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using System.Threading;
using DalleRo.AudioTap;
using DalleRo.Services.ScreenCollection.Base;

namespace DalleRo.Services.ScreenSampler.Mac;

[SupportedOSPlatform("MacOS13.0")]
public sealed class MacScreenSamplerService : IScreenSamplerService, IDisposable
{
    /// <summary>颜色变化事件（由 MacScreenSamplerService 统一触发）</summary>
    public event Action<ScreenSampleData>? onColorChanged;

    /// <summary>
    /// Guards m_Regions. Every read and write of the map takes this lock, including the snapshot in
    /// OnScreenFrame.
    /// </summary>
    private readonly object m_RegionsLock = new();
    private readonly Dictionary<uint, ScreenRegion> m_Regions = new();

    private bool m_Running;
    private bool m_Disposed;

    private ScreenAndAudioCapture? m_Capture;

    /// <summary>防止 Handler 并发执行（关键：统一在这里做背压）。</summary>
    private int m_IsProcessing; // 0/1

    /// <summary>上一次真正处理的时间戳（Environment.TickCount64）。</summary>
    private long m_LastTick;

    /// <summary>固定采样周期（ms）</summary>
    private const int MinIntervalMs = 50;

    public IReadOnlyDictionary<uint, ScreenRegion> RegionMap
    {
        get
        {
            lock (m_RegionsLock)
            {
                // Returns a copy, so callers can enumerate it without holding the lock and without
                // seeing later edits.
                return new Dictionary<uint, ScreenRegion>(m_Regions);
            }
        }
    }

    public void Start()
    {
        if (m_Disposed) throw new ObjectDisposedException(nameof(MacScreenSamplerService));
        // Repeated Start calls return here, so OnScreenFrame is subscribed only once.
        if (m_Running) return;

        m_Running = true;

        // Sets the screen flag in CaptureManager; its getter also starts the capture.
        m_Capture = CaptureManager.AddScreenSample();

        // 统一事件模式
        m_Capture.onScreenFrame += OnScreenFrame;
    }


    public void Dispose()
    {
        // Makes Dispose idempotent, so RemoveScreenSample runs at most once per instance.
        if (m_Disposed) return;
        m_Disposed = true;

        m_Running = false;

        // Unsubscribing before the reference is dropped stops further frames from reaching
        // OnScreenFrame. RemoveScreenSample is called even if Start never ran; it disposes the
        // shared capture when audio sampling is also off.
        if (m_Capture is not null)
        {
            m_Capture.onScreenFrame -= OnScreenFrame;
            m_Capture = null;
        }

        // 告诉 CaptureManager：这条流不再活跃
        CaptureManager.RemoveScreenSample();
    }


    public void SetRegion(uint id, ScreenRegion region)
    {
        lock (m_RegionsLock)
        {
            // The indexer replaces the region of an existing id instead of throwing.
            m_Regions[id] = region;
        }
    }

    public bool RemoveRegion(uint id)
    {
        lock (m_RegionsLock)
        {
            // Returns false when the id was not present.
            return m_Regions.Remove(id);
        }
    }

    public bool ExistRegion(uint id)
    {
        lock (m_RegionsLock)
        {
            return m_Regions.ContainsKey(id);
        }
    }

    private void OnScreenFrame(CoreMedia.CMSampleBuffer sb)
    {
        // Frames that arrive before Start or after Dispose are ignored.
        if (!m_Running || m_Disposed)
            return;

        // 1) 背压：忙则丢弃
        if (Interlocked.Exchange(ref m_IsProcessing, 1) == 1)
            return;

        // The exchange above set the busy flag. The finally block clears it on every exit,
        // including the early returns and swallowed exceptions, so one failure never blocks later
        // frames.
        try
        {
            // 2) 先快照 Regions（O(n)），并做“空则直接退出”
            var now = Environment.TickCount64;
            var last = Interlocked.Read(ref m_LastTick);
            // Throttle: if m_LastTick is 1000, a frame at 1030 is dropped (30 < 50), and a frame
            // at 1060 is processed and stores 1060. m_LastTick starts at 0, so the first frame
            // passes.
            if (now - last < MinIntervalMs)
                return;

            // The timestamp is stored before the empty-map check, so a frame with no regions still
            // uses up the 50 ms slot.
            Interlocked.Exchange(ref m_LastTick, now);

            KeyValuePair<uint, ScreenRegion>[] regionsSnapshot;
            lock (m_RegionsLock)
            {
                // With no regions there is nothing to sample; returning from inside the lock still
                // releases it.
                if (m_Regions.Count == 0) return;
                // Copying under the lock lets the pixel work run without holding it, so SetRegion
                // is not blocked by sampling.
                regionsSnapshot = new KeyValuePair<uint, ScreenRegion>[m_Regions.Count];
                int i = 0;
                foreach (var kv in m_Regions)
                    regionsSnapshot[i++] = kv;
            }

            // 3) 拿 pixel buffer
            using var pb = sb.GetImageBuffer() as CoreVideo.CVPixelBuffer;
            // Frames without a CVPixelBuffer are skipped. The using declaration disposes the
            // buffer wrapper when the method exits.
            if (pb is null)
                return;

            // 4) 对每个 region 采样（切小图再平均）
            var results = new List<ScreenSampleData>(regionsSnapshot.Length);
            
            foreach (var kv in regionsSnapshot)
            {
                var id = kv.Key;
                var region = kv.Value;

                // Regions of non-positive size, or whose origin lies at or beyond the right or
                // bottom edge, produce no result.
                if (!TryClampRegion(region, (int)pb.Width, (int)pb.Height, out var x, out var y, out var w, out var h))
                    continue;

                var c = SampleAverageColorFastRegion(pb, x, y, w, h);
                results.Add(new ScreenSampleData { id = id, color = c });
            }

            if (results.Count == 0)
                return;

            // 5) UI 线程派发（只派发一次，避免每个 region 都 BeginInvoke）
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The delegate is read once into a local before the loop, so unsubscribing during
                // the loop does not affect it. The results list is used only by this closure.
                var ev = onColorChanged;
                if (ev is null) return;

                foreach (var r in results)
                    ev(r);
            });
        }
        catch
        {
        }
        finally
        {
            Interlocked.Exchange(ref m_IsProcessing, 0);
        }
    }

    /// <summary>
    /// 把 0~1 的归一化区域转成 BGRA buffer 内的像素坐标 (x,y,w,h)，并做边界钳制。
    /// </summary>
    private static bool TryClampRegion(ScreenRegion region, int frameW, int frameH, out int x, out int y, out int w, out int h)
    {
        x = y = w = h = 0;
        // A frame of zero size cannot hold any region.
        if (frameW <= 0 || frameH <= 0) return false;

        // 注意：ScreenRegion 是归一化坐标，采样时必须乘 Capture 的 Width/Height
        float nx = region.X;
        float ny = region.Y;
        float nw = region.Width;
        float nh = region.Height;

        // 宽高钳制到 (0,1]
        if (nw <= 0 || nh <= 0) return false;
        nw = MathF.Min(nw, 1.0f);
        nh = MathF.Min(nh, 1.0f);

        // Example: X=0.9 and W=0.3 on a 1920 px frame give x0=1728 and ww=576. Since 2304 > 1920,
        // ww is cut to 192 below.
        int x0 = (int)MathF.Round(nx * frameW);
        int y0 = (int)MathF.Round(ny * frameH);

        int ww = (int)MathF.Round(nw * frameW);
        int hh = (int)MathF.Round(nh * frameH);

        // 兜底至少 1px，避免打到 0
        if (ww <= 0) ww = 1;
        if (hh <= 0) hh = 1;

        // 左/上钳制
        if (x0 < 0) x0 = 0;
        // A negative origin moves to 0 but keeps its width, so X=-0.1 and W=0.3 on 1920 px become
        // x0=0 and ww=576.
        if (y0 < 0) y0 = 0;

        // 关键：区域整体落在屏幕外就必须丢弃（避免错位/边缘重复取色）
        if (x0 >= frameW || y0 >= frameH)
            return false;

        // 右/下钳制（保持宽高不变会越界，所以要同步缩小宽高）
        if (x0 + ww > frameW)
        {
            ww = frameW - x0;
        }

        if (y0 + hh > frameH)
        {
            hh = frameH - y0;
        }

        if (ww <= 0 || hh <= 0)
            return false;

        x = x0;
        y = y0;
        w = ww;
        h = hh;
        return true;
    }

    /// <summary>
    /// 在 BGRA CVPixelBuffer 中对指定矩形区域做均匀采样加权平均色。
    /// - 输入必须是像素坐标（相对整帧）
    /// - 区域为空返回黑
    /// </summary>
    private static unsafe Color SampleAverageColorFastRegion(CoreVideo.CVPixelBuffer pb, int x, int y, int w, int h)
    {
        // Locking maps the pixel memory for reading. The finally block unlocks it on every path,
        // including the early black returns.
        pb.Lock(CoreVideo.CVPixelBufferLock.ReadOnly);

        try
        {
            if (pb.BaseAddress == IntPtr.Zero)
                return Colors.Black;

            // Only 32-bit BGRA frames are read; any other pixel format yields black.
            if (pb.PixelFormatType != CoreVideo.CVPixelFormatType.CV32BGRA)
                return Colors.Black;

            int frameW = (int)pb.Width;
            int frameH = (int)pb.Height;

            // 二次兜底（理论上已由 TryClampRegion 保证）
            x = Math.Clamp(x, 0, frameW - 1);
            // The bounds are clamped again against the locked buffer's own size.
            y = Math.Clamp(y, 0, frameH - 1);
            w = Math.Clamp(w, 1, frameW - x);
            h = Math.Clamp(h, 1, frameH - y);

            int bytesPerRow = (int)pb.BytesPerRow;

            // The steps limit the grid to about 64 columns by 36 rows. With w=640, stepX=10,
            // giving 64 columns; with w=50, stepX=1, giving all 50 columns.
            int stepX = Math.Max(1, w / 64);
            int stepY = Math.Max(1, h / 36);

            byte* baseAddr = (byte*)pb.BaseAddress;

            // 权重累加
            double sumR = 0, sumG = 0, sumB = 0;
            double wSum = 0;

            // 兜底：没有任何有效像素时给个平均色
            ulong plainSumR = 0, plainSumG = 0, plainSumB = 0, cnt = 0;

            for (int yy = y; yy < y + h; yy += stepY)
            {
                // Rows are addressed by BytesPerRow, which can exceed w*4 because of row padding.
                byte* row = baseAddr + yy * bytesPerRow;

                for (int xx = x; xx < x + w; xx += stepX)
                {
                    byte* p = row + xx * 4;

                    // BGRA
                    byte b = p[0];
                    byte g = p[1];
                    byte r = p[2];

                    // The plain sums count every sampled pixel, including those skipped below, so
                    // the fallback average covers the whole grid.
                    plainSumR += r;
                    plainSumG += g;
                    plainSumB += b;
                    cnt++;

                    // byte -> 0~1
                    float rf = r / 255f;
                    float gf = g / 255f;
                    float bf = b / 255f;

                    // RGB -> HSV
                    float max = MathF.Max(rf, MathF.Max(gf, bf));
                    float min = MathF.Min(rf, MathF.Min(gf, bf));

                    float V = max;
                    float delta = max - min;

                    // Saturation is (max-min)/max. The guard avoids dividing by zero for black
                    // pixels.
                    float S = (max <= 1e-6f) ? 0f : (delta / max);

                    // 过暗/太灰：跳过（防止噪点）
                    if (V < 0.05f || S < 0.1f)
                        continue;

                    // Pure red has S=1 and V=1, so fill=0, the factor is 1 and the weight is 1.
                    // For RGB 255,128,128, S≈0.498 and fill≈0.502, so the factor is ≈0.824 and the
                    // weight is 0.498^1.6×0.824 ≈ 0.27.
                    float fill = (1f - S) * V;

                    float fillFactor = 1f - 0.35f * fill;
                    if (fillFactor < 0f)
                        fillFactor = 0f;

                    // 最终权重：饱和度^1.6 * (1 - 0.35*fill)
                    double wgt = Math.Pow(S, 1.6f) * fillFactor;

                    sumR += rf * wgt;
                    sumG += gf * wgt;
                    sumB += bf * wgt;
                    wSum += wgt;
                }
            }

            // The weighted mean of 0–1 channels is scaled back to bytes and clamped to 0–255.
            if (wSum > 1e-9)
            {
                byte resR = (byte)Math.Clamp((int)Math.Round(sumR / wSum * 255.0), 0, 255);
                byte resG = (byte)Math.Clamp((int)Math.Round(sumG / wSum * 255.0), 0, 255);
                byte resB = (byte)Math.Clamp((int)Math.Round(sumB / wSum * 255.0), 0, 255);

                return Color.FromRgb(resR, resG, resB);
            }
            else
            {
                // 没有有效像素：退回平均
                if (cnt == 0)
                    return Colors.Black;

                // Used when every sampled pixel was too dark or too gray. An all-white region,
                // with S=0 everywhere, therefore returns its plain average white.
                byte avgR = (byte)(plainSumR / cnt);
                byte avgG = (byte)(plainSumG / cnt);
                byte avgB = (byte)(plainSumB / cnt);

                return Color.FromRgb(avgR, avgG, avgB);
            }
        }
        finally
        {
            pb.Unlock(CoreVideo.CVPixelBufferLock.ReadOnly);
        }
    }

}
