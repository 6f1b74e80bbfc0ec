// Stand-in for Apple's CoreFoundation framework: the members the capture code uses.
namespace CoreFoundation;

/// <summary>
/// A named queue; the stand-in stream delivers on its own thread, so the queue holds nothing.
/// </summary>
public class DispatchQueue : IDisposable
{
    public DispatchQueue(string label)
    {
    }

    public void Dispose()
    {
    }
}
