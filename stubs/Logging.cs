// Stand-in for the game engine (Solteto.Logging): not the engine, only the members that the
// plug-in, the example and the tests call.
namespace Solteto.Logging;

public static class LoggerFactory
{
    public static Logger GetLogger() => new();
}

/// <summary>
/// Writes messages to standard error, each "{}" filled with the next argument.
/// </summary>
public class Logger
{
    public void Warn(string message, params object?[] args) => Write("WARN", message, null, args);

    public void Error(string message, System.Exception exception, params object?[] args) => Write("ERROR", message, exception, args);

    private static void Write(string level, string message, System.Exception? exception, object?[] args)
    {
        var parts = message.Split("{}");
        var text = parts[0];
        for (var i = 1; i < parts.Length; i++)
            text += (i <= args.Length ? args[i - 1] : "{}") + parts[i];
        Console.Error.WriteLine(exception == null ? $"{level} {text}" : $"{level} {text}: {exception.Message}");
    }
}
