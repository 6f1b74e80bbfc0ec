using System.Runtime.Versioning;

namespace DalleRo.AudioTap;

public static class AudioTapJobs
{
	/// <summary>
	/// 全局静态事件：系统音频采样数据回调 支持多播
	/// </summary>
	public static event Action<float[], int> onSamples = (a, b) => { };
	
	/// <summary>
	///  采样数据缓冲（结构内存颜色）
	/// </summary>
	private static float[] SampleBuffer { get; set; } = [];
	
	/// <summary>
	///  全局单例音频采样器
	/// </summary>
	private static SystemAudioTapBase? Tap { get; set; }
	
	/// <summary>
	///  添加全局音频数据回调
	///  增删回调时，会自动检测并启停采样设备
	/// </summary>
	/// <param name="callback">采样数据回调</param>
	public static void RegisterCallback(Action<float[], int> callback)
	{
		if (Tap == null)
		{
			Start();
		}
		
		// Without the duplicate check, registering the same delegate twice would deliver each
		// buffer to it twice.
		if (callback != null && !onSamples.GetInvocationList().Contains(callback))
		{
			onSamples += callback;
		}
	}
	
	/// <summary>
	///  移除全局音频数据回调
	///  增删回调时，会自动检测并启停采样设备
	/// </summary>
	/// <param name="callback">采样数据回调</param>
	public static void UnRegisterCallback(Action<float[], int> callback)
	{
		onSamples -= callback;
		
		if (onSamples == null || onSamples.GetInvocationList().Length == 1)
		{
			Stop();
		}
	}
	
	/// <summary>
	///  开启采集设备
	/// </summary>
	[SupportedOSPlatform("MacOS13.0")]
	public static void Start()
	{
		if (Tap != null)
		{
			return;
		}
		
		// The handler is attached after Start, so samples arriving in between are not forwarded.
		Tap = new SystemAudioTap();
		Tap.Start();
		
		Tap.onSamples += (samples, sampleRate) =>
		{
			// Keeps a reference to the latest array, not a copy.
			SampleBuffer = samples;
			onSamples?.Invoke(samples, sampleRate);
		};
	}
	
	/// <summary>
	///  关闭采集设备
	/// </summary>
	public static void Stop()
	{
		Tap?.Stop();
		Tap = null;
	}
}
