/*
 * Receives ScreenCaptureKit stream buffers through the exported Objective-C selector and forwards
 * each one, with its output type, to onSampleBuffer subscribers on the queue it arrives on.
 */
using System.Runtime.Versioning;
using CoreMedia;
using Foundation;
using ScreenCaptureKit;

namespace DalleRo.AudioTap;

[SupportedOSPlatform("MacOS13.0")]
public class ScreenAndAudioCaptureOutputStream : NSObject, ISCStreamOutput
{
	public event Action<SCStreamOutputType, CMSampleBuffer>? onSampleBuffer;
	
	[Export ("stream:didOutputSampleBuffer:ofType:")]
	public void DidOutputSampleBuffer(SCStream stream, CMSampleBuffer sampleBuffer, SCStreamOutputType type)
	{
		onSampleBuffer?.Invoke(type, sampleBuffer);
	}
}
