// Stand-in for the game engine (Solteto.Core.Exception): not the engine, only the members that
// the plug-in, the example and the tests call.
namespace Solteto.Core.Exception;

public static class Exceptions
{
    /// <summary>
    /// Returns the value, or throws when it is null.
    /// </summary>
    public static T ThrowIfNull<T>(this T? value) => value ?? throw new NullReferenceException(typeof(T).Name + " is null");
}
