/*
 * Captures the first display and its system audio through ScreenCaptureKit and republishes them as
 * two events: raw screen sample buffers, and interleaved float PCM arrays with a sample rate.
 * Start looks up shareable content, builds a filter and a small, low-rate stream configuration,
 * then registers one output object for both audio and screen on separate dispatch queues. Every
 * buffer that output receives goes through OnSample, which routes it by type and then disposes it.
 * Audio is copied per channel into pinned managed arrays and then interleaved. Dispose detaches
 * both outputs before stopping the stream and releasing the stream, the output and the queues.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using AudioToolbox;
using CoreFoundation;
using CoreMedia;
using CoreVideo;
using Foundation;
using ScreenCaptureKit;
using DalleRo;

namespace DalleRo.AudioTap;

/// <summary>
///  系统音频采样
///  需要注意当前应用程序目录下，需要具有[com.apple.security.device.microphone]权限
///  并且在Info.plist中添加steape序列配置：“NSAudioCaptureUsageDescription”
/// </summary>
[SupportedOSPlatform("MacOS13.0")]
public class ScreenAndAudioCapture : IDisposable
{
	/// <summary>
	///  音频数据回调(内部已拷贝PCM，多声道在样本内交错)
	/// </summary>
	public event Action<float[], int>? onAudioSamples;
	
	/// <summary>
	/// 屏幕数据
	/// </summary>
	public event Action<CMSampleBuffer>? onScreenFrame;
	
	/// <summary>
	///  采样帧大小
	/// </summary>
	public int audioFrameSize = 1024;
	
	public async Task Start()
	{
		// The flag is set before the first await, so a second call made while the first is still
		// waiting for shareable content returns at once instead of building a second stream.
		if (m_IsStarted)
		{
			return;
		}
		m_IsStarted = true;
		try
		{
			// A refusal or lookup failure surfaces as an NSErrorException that is caught and
			// logged below, so Start does not throw to its caller.
			SCShareableContent content = await SCShareableContent.GetShareableContentAsync();

			// With no display there is nothing to filter on, so Start returns quietly and no
			// stream or output is created.
			if (content.Displays.Length == 0)
			{
				return;
			}

			// Empty application and window lists with the Exclude option capture the whole first
			// display with nothing left out.
			SCContentFilter filter = new SCContentFilter(content.Displays[0], [], [], SCContentFilterOption.Exclude);

			// Video is kept at 320x180 and at most 5 frames per second (minimum interval 1/5 s);
			// CV32BGRA gives 4 bytes per pixel in B,G,R,A order, which SampleAverageColorFast
			// relies on.
			var config = new SCStreamConfiguration
			{
				CapturesAudio = true,
				ExcludesCurrentProcessAudio = false,
				// 尝试设置（沙盒权限仍在）
				SampleRate = 48000,
				ChannelCount = 2,

				Width = 320,
				Height = 180,
				QueueDepth = 8,
				MinimumFrameInterval = new CMTime(1, 5),
				ShowsCursor = false,
				
				PixelFormat = CVPixelFormatType.CV32BGRA,
			};
			// Every audio callback reports this requested rate; the format of the incoming buffers
			// is never consulted for it.
			m_SampleRate = (int)config.SampleRate;

			m_Output = new ScreenAndAudioCaptureOutputStream();
			// One output instance serves both stream types; only the type argument passed to
			// OnSample tells audio buffers from screen buffers.
			m_Output.onSampleBuffer += OnSample;

			m_Stream = new SCStream(filter, config, m_Delegate);

			// 混合输出
			bool b        = m_Stream.AddStreamOutput(m_Output, SCStreamOutputType.Audio, m_AudioQueue, out NSError? err);
			// A false result or a non-null error throws, and the handlers below catch and log it;
			// the stream is left created but not started.
			if (! b || err != null)
			{
				throw new InvalidOperationException("[采样] 音频输出添加错误:" + err?.LocalizedDescription);
			}

			b = m_Stream.AddStreamOutput(m_Output, SCStreamOutputType.Screen, m_ScreenQueue, out err);
			if (! b || err != null)
			{
				throw new InvalidOperationException("[采样] 屏幕输出添加错误:" + err?.LocalizedDescription);
			}
			// Start does not wait for this completion, so a failure to start capturing is reported
			// only through the log.
			m_Stream.StartCapture(err =>
			{
				if (err != null)
				{
					GlobalLogger.Error(new NSErrorException(err), err.LocalizedDescription);
				}
			});
		}
		catch (NSErrorException nse)
		{
			GlobalLogger.Error(nse, nse.Error.LocalizedDescription);
		}
		catch (Exception e)
		{
			GlobalLogger.Error(e, e.Message);
		}
	}

	private void OnSample(SCStreamOutputType type, CMSampleBuffer cmSampleBuffer)
	{
		try
		{
			// Audio and screen buffers arrive on their own dispatch queues, so the two events can
			// be raised on different threads.
			switch (type)
			{
				case SCStreamOutputType.Audio:
					OnAudioSampleBuffer(cmSampleBuffer);
					break;
				case SCStreamOutputType.Screen:
					onScreenFrame?.Invoke(cmSampleBuffer);
					break;
				// Microphone buffers are dropped; Start registers only the Audio and Screen
				// outputs.
				case SCStreamOutputType.Microphone:
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}
		catch (Exception ex)
		{
			GlobalLogger.Error(ex, ex.Message);
		}
		finally
		{
			// The buffer is disposed even when a handler throws, so onScreenFrame subscribers must
			// not keep the CMSampleBuffer after their handler returns.
			cmSampleBuffer.Dispose();    // 显式释放，避免内存暴涨
		}
	}
	
	private void OnAudioSampleBuffer(CMSampleBuffer sampleBuffer)
	{
		float[] floats = CopyPcmFloat32Interleaved(sampleBuffer);
		onAudioSamples?.Invoke(floats, m_SampleRate);
	}

	// 将 PCM Float32 从 CMSampleBuffer 拷到 C# 数组（已交错）
	private float[] CopyPcmFloat32Interleaved(CMSampleBuffer sb)
	{
		// Each frame holds one sample per channel. For 1024 stereo frames the result holds 2048
		// floats laid out L0,R0,L1,R1 and so on. The channel count falls back to 1 when there is
		// no stream description.
		int numSamples = (int)sb.NumSamples;
		var desc = sb.GetAudioFormatDescription();
		var asbd = desc?.AudioStreamBasicDescription;      // 可能为 null（极少）
		int channels = 1;
		
		if (asbd.HasValue)
		{
			channels = (int)asbd.Value.ChannelsPerFrame;
		}

		// Empty or malformed buffers yield an empty array, and that empty array is still passed to
		// onAudioSamples.
		if (numSamples <= 0 || channels <= 0) return [];
		float[] dest = new float[numSamples * channels];

		// 非交错缓冲（每声道一段），先分配C#数组并Pin
		float[][] planes = new float[channels][];
		GCHandle[] pins = new GCHandle[channels];	// 字节指针表示，这里pin住，使其不发生移动
		try
		{
			using AudioBuffers abl = new AudioBuffers(channels);

			// Each channel gets its own buffer entry of numSamples floats, so the copy below
			// delivers planar data whatever the stream's own layout is.
			for (int ch = 0; ch < channels; ch++)
			{
				planes  [ch] = new float[numSamples];
				pins    [ch] = GCHandle.Alloc(planes[ch], GCHandleType.Pinned);      // 关键：避免GC移动

				// 绑定Data指针(底层会将float指针转字节指针)
				abl.SetData(ch, pins[ch].AddrOfPinnedObject(), numSamples * sizeof(float));
						
				// 将  NumberChannels 设置 1（negInterleaved）
				var b = abl[ch];
				b.NumberChannels = 1;
				abl[ch] = b;
			}

			// 拉取非交错数据
			CMSampleBufferError err = sb.CopyPCMDataIntoAudioBufferList(0, numSamples, abl);
			// On an error the exception unpins the arrays in finally and is logged by OnSample, so
			// that buffer raises no audio event.
			if (err != CMSampleBufferError.None)
			{
				throw new InvalidOperationException($"[采样] 音频数据复制错误:{err}");
			}

			for (int i = 0; i < numSamples; i++)
			{
				// Frame i of channel ch lands at i*channels+ch; with two channels, frame 3 fills
				// indices 6 and 7.
				int baseIdx = i * channels;
				for (int ch = 0; ch < channels; ch++)
				{
					dest[baseIdx + ch] = planes[ch][i];
				}
			}

			// 可选：峰值调试
			float peak = 0;
			int dbg    = Math.Min(dest.Length, 4096);

			for (int i = 0; i < dbg; i++)
			{
				var v = dest[i];

				if (v < 0)
				{
					v = -v;
				}

				// Math.Max 有几率使用硬件加速
				if (v > peak)
				{
					peak = v;
				}
			}
			return dest;
		}
		finally
		{
			// 务必解除 Pin，避免GC无法回收/句柄泄漏
			for (int i = 0; i < channels; i++)
			{
				// Checked because an exception in the setup loop leaves the handles of later
				// channels unallocated.
				if (pins[i].IsAllocated)
				{
					pins[i].Free();
				}
			}
		}
	}

	private void DebugAudioDescription(CMSampleBuffer sb)
	{
		// 可选：查看原始 ASBD
		CMFormatDescription? fd = sb.GetAudioFormatDescription();
		AudioStreamBasicDescription? asbd = fd?.AudioStreamBasicDescription;
		var isInterleaved = asbd.HasValue && (asbd.Value.FormatFlags & AudioFormatFlags.IsNonInterleaved) == 0;
		var numSamples = sb.NumSamples;
		byte[]? buf = null;
		CMBlockBuffer? bb = sb.GetDataBuffer();

		if (bb is null)
		{
			return;
		}
		
		unchecked
		{
			bb.CopyDataBytes((nuint)0, 8, out buf);
		}
	}

	/// <summary>
	/// 快速采样均色
	/// </summary>
	/// <param name="pb">颜色帧</param>
	/// <returns></returns>
	private static unsafe (byte r, byte g, byte b) SampleAverageColorFast(CVPixelBuffer pb)
	{
		// 允许零拷贝读取
		pb.Lock(CVPixelBufferLock.None); // CoreVideo 绑定方法
		
		try 
		{
			int width   = (int)pb.Width;
			int height  = (int)pb.Height;
			int rowSize = (int)pb.BytesPerRow;
			nint baseAddress = pb.BaseAddress;// CoreVideo 绑定属性
			
			// The steps give a grid of about 64 by 36 points. For a 320x180 frame both steps are
			// 5, which reads 64*36 = 2304 pixels.
			int stepX = Math.Max(1, width / 64);   // // 至少每像素采一个
			int stepY = Math.Max(1, height / 36);
			long sr = 0; long sg = 0; long sb = 0; long count = 0;
			byte* base0 = (byte*)baseAddress.ToPointer();
			for (int y = 0; y < height; y += stepY)
            {
                // Rows are addressed by BytesPerRow rather than width*4 because rows can carry
                // padding.
                byte* row = base0 + y * rowSize;
                for (int x = 0; x < width; x += stepX)
                {
                    byte* px = row + x * 4; // BGRA
                    var bP = px[0]; 
                    var gP = px[1]; 
                    var rP = px[2];
                    sr += rP; 
                    sg += gP; 
                    sb += bP; 
                    count++;
                }
            }

            if (count == 0) return (0,0,0);
            // Each channel's mean is truncated by integer division; count is zero only for a frame
            // with no width or height.
            return ((byte)(sr / count), (byte)(sg / count), (byte)(sb / count));
        }
        finally
        {
	        pb.Unlock(CVPixelBufferLock.None);
        }
	}

	/// <summary>
	///  音频采样状态
	/// </summary>
	private SCStream? m_Stream;
	
	/// <summary>
	///  音频采样输出回调器
	/// </summary>
	private ScreenAndAudioCaptureOutputStream? m_Output;
	
	/// <summary>
	///  音频采样代理
	/// </summary>
	private ScreenAndAudioCaptureStreamDelegate m_Delegate = new ScreenAndAudioCaptureStreamDelegate();
	
	/// <summary>
	/// 采样数据
	/// </summary>
	private float[]? m_Pending;
	
	/// <summary>
	///  处理堆栈
	/// </summary>
	private int m_PendingCount;

	/// <summary>
	///  采样处理器
	///  初期我们设置顺序处理，因为处理量并不大
	/// </summary>
	private readonly DispatchQueue m_AudioQueue  = new DispatchQueue("zhub.sck.audio");
	private readonly DispatchQueue m_ScreenQueue = new DispatchQueue("zhub.sck.screen");
	
	/// <summary>
	/// 采样率
	/// </summary>
	private int m_SampleRate;
	
	/// <summary>
	/// 采样状态
	/// </summary>
	private bool m_IsStarted;

	/// <summary>
	/// Both outputs are removed before the asynchronous StopCapture, so the stream hands no more
	/// buffers to the output that is disposed below.
	/// </summary>
	public void Dispose()
	{
		if (m_Stream != null && m_Output != null)
		{
			m_Stream?.RemoveStreamOutput(m_Output, SCStreamOutputType.Audio, out var e);
			m_Stream?.RemoveStreamOutput(m_Output, SCStreamOutputType.Screen, out e);
		}
		
		m_Stream?.StopCapture(err =>
		{
			if (err != null)
			{
				GlobalLogger.Error(new NSErrorException(err), $"[采样]");
			}
		});
		
		
		m_Stream?.Dispose();
		m_Output?.Dispose();
		
		m_AudioQueue?.Dispose();
		m_ScreenQueue?.Dispose();
	}
}
