/*
 * Logs every stream stop reported by ScreenCaptureKit as an error, wrapping the NSError in an
 * NSErrorException.
 */
using Foundation;
using ScreenCaptureKit;

namespace DalleRo.AudioTap;

public class ScreenAndAudioCaptureStreamDelegate : NSObject, ISCStreamDelegate
{
	[Export("stream:didStopWithError:")]
	public void DidStop(SCStream stream, NSError error)
	{
		GlobalLogger.Error(new NSErrorException(error), "[采样关闭]");
	}
}
