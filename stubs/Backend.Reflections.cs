// Stand-in for the game engine (Solteto.Backend.Reflections): not the engine, only the members that
// the plug-in, the example and the tests call.
using System.Reflection;

namespace Solteto.Backend.Reflections;

public static class TypeCache
{
    private static readonly Dictionary<string, Type> Types = new();

    /// <summary>
    /// The type of that full name in any loaded assembly.
    /// </summary>
    public static Type Get(string fullName)
    {
        if (!Types.TryGetValue(fullName, out var type))
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null)
                   ?? throw new TypeLoadException($"Type \"{fullName}\" not found");
            Types[fullName] = type;
        }
        return type;
    }
}

public static class Classes
{
    /// <summary>
    /// The concrete classes in the loaded assemblies that are assignable to <typeparamref name="T"/>.
    /// </summary>
    public static IEnumerable<Type> FindAllInheriting<T>() =>
        AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic)
            .SelectMany(a => a.GetTypes())
            .Where(t => t is { IsClass: true, IsAbstract: false } && typeof(T).IsAssignableFrom(t));
}

public static class Constructors
{
    /// <summary>
    /// Creates an instance through the parameterless constructor, non-public too.
    /// </summary>
    public static object? Construct(Type type) => Activator.CreateInstance(type, true);

    /// <summary>
    /// The constructor with that number of parameters.
    /// </summary>
    public static ConstructorInfo? Find(Type type, int parameterCount, BindingFlags bindingFlags) =>
        type.GetConstructors(bindingFlags).FirstOrDefault(c => c.GetParameters().Length == parameterCount);
}
