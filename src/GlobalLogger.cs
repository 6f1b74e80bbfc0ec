namespace DalleRo;

/// <summary>
/// Writes the program's warnings and errors to the console.
/// </summary>
public static class GlobalLogger
{
    public static void Error(Exception exception, string message)
    {
        Console.Error.WriteLine($"[错误] {message} ({exception.GetType().Name}: {exception.Message})");
    }

    public static void Warn(string message)
    {
        Console.WriteLine($"[警告] {message}");
    }
}
