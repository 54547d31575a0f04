// Stand-in for the game engine (Solteto.Util): not the engine, only the members that the plug-in,
// the example and the tests call.
namespace Solteto.Util;

public static class Extensions
{
    /// <summary>
    /// The value under <paramref name="key"/>, made by <paramref name="factory"/> and added when missing.
    /// </summary>
    public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> factory)
        where TKey : notnull
    {
        if (!dictionary.TryGetValue(key, out var value))
            dictionary[key] = value = factory();
        return value;
    }

    /// <summary>
    /// Runs <paramref name="action"/> on the value when it is not null.
    /// </summary>
    public static void Apply<T>(this T? value, Action<T> action) where T : class
    {
        if (value != null)
            action(value);
    }
}
