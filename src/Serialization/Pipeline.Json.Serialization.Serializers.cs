/*
 * Creates ICustomSerializer instances by type or by type name. It caches the parameterless
 * constructor found for each type and the type resolved for each name. Every Get call invokes the
 * constructor again, so each caller receives a new serializer instance.
 */
using System.Reflection;
using Solteto.Backend.Reflections;
using Solteto.Backend.Util;
using Solteto.Pipeline.Serialization;
using Solteto.Util;

namespace Solteto.Pipeline.Json.Serialization;

internal static class Serializers
{
    private static readonly Dictionary<Type, ConstructorInfo> Constructors = new();
    private static readonly Dictionary<string, Type> typeNameDictionary = new();

    public static ICustomSerializer Get(Type type)
    {
        return (ICustomSerializer)Constructors
            .GetOrAdd(type, () =>
                Solteto.Backend.Reflections.Constructors.Find(type, 0,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!)
            .Invoke(null)!;
    }

    public static ICustomSerializer Get(string typeName)
    {
        return Get(typeNameDictionary.GetOrAdd(typeName, () => TypeCache.Get(typeName)));

    }
}
