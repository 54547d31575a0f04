using Solteto.Backend.Reflections;
using Solteto.Backend.Util;
using Solteto.Core.Exception;
using Solteto.Discovery.Annotations;
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Serialization;

[LoadStatic]
internal static class Converters
{
    private static readonly Dictionary<Type, IPipelineValueConverter> TypedConverters;
    private static readonly Dictionary<string, IPipelineValueConverter> TypeNamedConverters;

    static Converters()
    {
        // Every IPipelineValueConverter implementation found by reflection is instantiated once
        // here, so each must be constructible by the Constructors helper.
        var list = Classes.FindAllInheriting<IPipelineValueConverter>()
            .Select(t => (IPipelineValueConverter)Constructors.Construct(t)!)
            .ToList();

        // ToDictionary throws on a duplicate key, so two converters sharing a TargetType or a
        // PipelineContentName make the static constructor fail and the whole class unusable.
        TypedConverters = list.ToDictionary(t => t.TargetType);
        TypeNamedConverters = list.ToDictionary(t => t.PipelineContentName);
    }

    public static IPipelineValueConverter? GetConverter(Type type)
    {
        return TypedConverters.GetValueOrDefault(type);
    }

    /// <summary>
    /// A null type name yields null instead of throwing, which lets callers pass an absent Type
    /// field directly.
    /// </summary>
    public static IPipelineValueConverter? GetConverter(string? type)
    {
        return type is null ? null : TypeNamedConverters.GetValueOrDefault(type);
    }

    /// <summary>
    ///  Serializes an object using the JsonPipelineValueConverter converter that is registered.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="jsonPipelineValue"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T? Serialize<T>(object? value, JsonPipelineValue jsonPipelineValue) where T : JsonPipelineValue
    {
        var objType = value?.GetType();
        // The lookup uses the exact runtime type, so a subclass of a converter's target type falls
        // through to the raw value path.
        if (value is not null && TypedConverters.TryGetValue(objType!, out var pipelineValueConverter))
            return (T)pipelineValueConverter.Serialize(value, jsonPipelineValue);

        // Without a converter the value is stored inline and tagged with its upper-cased short
        // type name, for example "INT32" for an int; a null value leaves Type unchanged.
        jsonPipelineValue.Set(value);
        if (objType != null)
            jsonPipelineValue.Type = objType.Name.ToUpper();

        return (T)jsonPipelineValue;
    }

    /// <summary>
    ///  Converts a JsonPipelineValue back into its resulting object.
    /// </summary>
    /// <param name="jsonPipelineValue"></param>
    /// <returns></returns>
    public static object Convert(JsonPipelineValue jsonPipelineValue)
    {
        // A registered content name is tried first; otherwise Type is treated as a type name for a
        // custom serializer reading from Ref. A converter returning null also falls through to
        // that path.
        return TypeNamedConverters.GetValueOrDefault(jsonPipelineValue.Type)?.Deserialize(jsonPipelineValue) ??
               Serializers.Get(TypeCache.Get(jsonPipelineValue.Type)).Deserialize(jsonPipelineValue.Ref)!;
    }

    /// <summary>
    ///  Converts a JsonPipelineValue back into its resulting object.
    /// </summary>
    /// <param name="jsonPipelineValue">The value to convert</param>
    /// <param name="other">If there was an error with converting it's value</param>
    /// <returns></returns>
    public static object? ConvertOrElse(JsonPipelineValue jsonPipelineValue, object? other)
    {
        try
        {
            // A null result counts as a failure, so any exception or null makes this return the
            // fallback.
            return Convert(jsonPipelineValue).ThrowIfNull();
        }
        catch
        {
            return other;
        }
    }
}
