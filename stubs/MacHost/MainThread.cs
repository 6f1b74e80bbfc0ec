// Stand-in for MAUI's MainThread: this host has no UI thread to post to, so the action runs at once.
namespace Microsoft.Maui.ApplicationModel;

public static class MainThread
{
    public static void BeginInvokeOnMainThread(Action action)
    {
        action();
    }
}
