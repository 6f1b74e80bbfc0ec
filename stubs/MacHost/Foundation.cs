// Stand-in for Apple's Foundation framework: the members the capture code uses.
namespace Foundation;

public class NSObject : IDisposable
{
    public virtual void Dispose()
    {
    }
}

/// <summary>
/// Names the Objective-C selector a method answers; nothing reads it here.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ExportAttribute : Attribute
{
    public ExportAttribute(string selector)
    {
    }
}

public class NSError : NSObject
{
    public NSError(string localizedDescription)
    {
        LocalizedDescription = localizedDescription;
    }

    public string LocalizedDescription { get; }
}

public class NSErrorException : Exception
{
    public NSErrorException(NSError error) : base(error.LocalizedDescription)
    {
        Error = error;
    }

    public NSError Error { get; }
}
