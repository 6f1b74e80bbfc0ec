/*
 * Defines a device-description struct, an abstract system-audio sampler whose events carry float
 * sample arrays and a sample rate, and a macOS implementation of that sampler. The implementation
 * gets a capture object from CaptureManager on Start, sets its frame size to the shared FrameSize
 * and relays its audio events through its own onSamples. Stop detaches OnSample from
 * CaptureManager.SACapture and calls RemoveAudioSample.
 */
using AudioToolbox;
using System.Runtime.Versioning;
using CoreMedia;
using Foundation;
using DalleRo;

namespace DalleRo.AudioTap;

public readonly struct AudioDeviceInfo
{
	public AudioDeviceInfo(string id, string name)
	{
		Id 		= id;
		Name 	= name;
	}
	public string Id { get; }
	public string Name { get; }
}

/// <summary>
/// 系统音频采样抽象类
/// </summary>
public abstract class SystemAudioTapBase : IDisposable
{
	/// <summary>
	/// 采样事件回调
	/// </summary>
	public abstract event Action<float[], int>? onSamples;
	
	/// <summary>
	/// 采样状态，标记采样设备是否正在工作
	/// </summary>
	public bool IsPlaying { get; protected set; } = false;
	
	/// <summary>
	/// 启动采样
	/// </summary>
	public abstract void Start(string? deviceId = null);
	
	/// <summary>
	/// 停止采样
	/// </summary>
	public abstract void Stop();
	
	/// <summary>
	/// 释放资源
	/// </summary>
	public void Dispose()
	{
		// Dispose only calls Stop, so disposing a tap that was never started still runs the
		// subclass's Stop.
		Stop();
	}
	
	/// <summary>
	/// Maui单帧数据流可能导致层级级联更新过于密集，速度产生问题
	/// 阈值区固定大小
	/// </summary>
	protected const int FrameSize = 30_000;
}

/// <summary>
/// 采样设备实现：MacOS
/// </summary>
[SupportedOSPlatform("MacOS13.0")]
public sealed class SystemAudioTap : SystemAudioTapBase
{
	public override event Action<float[], int>? onSamples;

	public override void Start(string? deviceId = null)
	{
		var cap 			= CaptureManager.AddAudioSample();
			cap.audioFrameSize 	= FrameSize;
		IsPlaying = true;
		cap.onAudioSamples += OnSample;
	}

	public override void Stop()
	{
		IsPlaying = false;
		CaptureManager.SACapture.onAudioSamples -= OnSample;
		CaptureManager.RemoveAudioSample();
	}

	private void OnSample(float[] samples, int rate)
	{
		onSamples?.Invoke(samples, rate);
	}
}
