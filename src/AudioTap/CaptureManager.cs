/*
 * Keeps one lazily created ScreenAndAudioCapture shared by audio and screen consumers, with one
 * flag for each consumer. The Add methods set their flag and return the capture. The Remove
 * methods clear their flag and dispose the capture once both flags are off.
 */
using System.Runtime.Versioning;

namespace DalleRo.AudioTap;



[SupportedOSPlatform("MacOS13.0")]
public static class CaptureManager
{
    static ScreenAndAudioCapture? s_SACapture;

    static bool s_AudioSampling = false;
     
    static bool s_ScreenSampling = false;

    public static ScreenAndAudioCapture SACapture
    {
        get
        {
            if (s_SACapture == null)
            {
                s_SACapture = new();
            }
            // Start runs on every access to the property, not only right after the capture is
            // created.
            s_SACapture.Start();
            return s_SACapture;
        }
    }

    public static ScreenAndAudioCapture AddAudioSample()
    {
        s_AudioSampling = true;
        return SACapture;
    }

    public static void RemoveAudioSample()
    {
        s_AudioSampling = false;
        // The capture is disposed only when screen sampling is also off. A later Add call makes a
        // new capture through SACapture.
        if (!s_AudioSampling && !s_ScreenSampling)
        {
            if (s_SACapture != null)
            {
                s_SACapture.Dispose();
                s_SACapture = null;
            }
        }
    }
    
    public static ScreenAndAudioCapture AddScreenSample()
    {
        s_ScreenSampling = true;
        return SACapture;
    }

    public static void RemoveScreenSample()
    {
        s_ScreenSampling = false;
        if (!s_AudioSampling && !s_ScreenSampling)
        {
            if (s_SACapture != null)
            {
                s_SACapture.Dispose();
                s_SACapture = null;
            }
        }
    }
}
