/*
 * Turns a single reflected field into JSON pipeline values. It uses a custom serializer that
 * writes its own file and records a reference, a registered pipeline value converter, or the raw
 * value, in that order of preference. The first Update fills one JsonPipelineValue and reports
 * whether the field is kept. The second Update yields a list of JsonInitializerValue entries under
 * one key and expands dictionaries and collections element by element through
 * Converters.Serialize.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using Solteto.Discovery.Context;
using Solteto.Logging;
using Solteto.Pipeline.Json.Types;
using Solteto.Pipeline.Serialization;
using Solteto.Util;

namespace Solteto.Pipeline.Json.Serialization;

internal class JsonValueSerializer
{
    private static readonly Logger Logger = LoggerFactory.GetLogger();

    internal static bool Update(JsonPipelineValue jsonValue, FieldContext fieldContext,
        SerializedAttribute? parentAttribute)
    {
        // The field's own annotation wins; otherwise the enclosing type's attribute is cloned for
        // this member, so an unannotated field on an unannotated type gets null and is skipped.
        var attribute = fieldContext.GetAnnotation<SerializedAttribute>() ?? parentAttribute?.CloneForMember();

        // ShouldSkip is told whether the attribute came from the field itself (true) or was
        // inherited from the parent type (false).
        if (attribute == null || attribute.ShouldSkip(fieldContext, fieldContext.GetAnnotation<SerializedAttribute>() != null)) return false;
        // Read-only fields are dropped before their value is read; the initializer variant below
        // has no such check.
        if (fieldContext.IsReadOnly) return false;
        object? value = fieldContext.GetValue<object>();
        // The second ShouldSkip check looks at the value itself, after the field-level check has
        // passed.
        if (attribute.ShouldSkip(value)) return false;

        var customSerializer = attribute.CustomSerializer;
        if (customSerializer != null)
        {
            // The custom serializer writes the value to the file at the value's pipeline path,
            // which FileMode.Create creates or truncates. The JSON entry then holds only that
            // path, plus the serializer type's name as its Type.
            var path = Pipeline.PathOf(value);
            using StreamWriter streamWriter = new(File.Open(path, FileMode.Create));
            Serializers.Get(customSerializer).Serialize(value, streamWriter);
            streamWriter.Close();
            jsonValue.Ref = path;
            jsonValue.Type = customSerializer.ToString();
            return true;
        }

        // A value with a converter ends the method here, and the field is left out when the
        // converter writes nothing; otherwise the value is stored raw, tagged with the field's
        // declared type name rather than the runtime type. A null value keeps its "NULL" tag.
        if (value != null && customSerializer == null && Converters.GetConverter(value.GetType()) is { } converter)
            return converter.Serialize(value, jsonValue) != null;
        jsonValue.Set(value);
        if (value != null)
            jsonValue.Type = fieldContext.Type.Name.ToUpper();
        return true;
    }

    /// <summary>
    /// Initializer variant: it returns zero, one or many entries that all share the key, and an
    /// empty list means the field is omitted.
    /// </summary>
    internal static List<JsonInitializerValue> Update(string key, FieldContext fieldContext,
        SerializedAttribute? parentAttribute)
    {
        var attribute = fieldContext.GetAnnotation<SerializedAttribute>() ?? parentAttribute?.CloneForMember();
        if (attribute == null || attribute.ShouldSkip(fieldContext, fieldContext.GetAnnotation<SerializedAttribute>() != null)) return [];
        var value = fieldContext.GetValue<object>();
        if (attribute.ShouldSkip(value)) return [];

        var customSerializer = attribute.CustomSerializer;
        if (customSerializer != null)
        {
            var path = Pipeline.PathOf(value);
            using StreamWriter streamWriter = new(File.Open(path, FileMode.Create));
            Serializers.Get(customSerializer).Serialize(value, streamWriter);
            streamWriter.Close();
            return
            [
                new JsonInitializerValue
                {
                    Key = key,
                    Ref = path,
                    Type = customSerializer.ToString()
                }
            ];
        }

        // Dictionaries are tested before collections because IDictionary also derives from
        // ICollection; in the other order a dictionary would be emitted as DictionaryEntry
        // elements without any ExtraKey.
        if (value != null && customSerializer == null)
        {
            switch (value)
            {
                case IDictionary dictionary: //Cover Dictionary
                    return SerializeDictionary(key, dictionary);
                case ICollection collection: //Cover Collections
                    return SerializeCollection(key, collection);
            }

            var type = value.GetType();
            var converter = Converters.GetConverter(type);
            if (converter != null)
            {
                var serialize = new JsonInitializerValue { Key = key };
                // A converter that returns null yields an empty list; otherwise the result is the
                // single filled entry.
                return converter.Serialize(value, serialize) == null ? [] : [serialize];
            }

            // A value with no converter that is not a primitive, an enum or a string is still
            // stored raw below, only with a warning logged.
            if (type is { IsPrimitive: false, IsEnum: false }
                && type != typeof(string))
            {
                Logger.Warn("Could not find converter for \"{}\"", type);
            }
        }

        // This is the fallback for nulls, primitives, enums, strings and unconverted objects. The
        // Type is left to whatever Set assigns, with no declared-type tag as in the first Update.
        var jsonPipelineValue = new JsonInitializerValue { Key = key };
        jsonPipelineValue.Set(value);
        return [jsonPipelineValue];
    }

    /// <summary>
    ///  Serialize
    /// </summary>
    /// <param name="key"></param>
    /// <param name="dictionary"></param>
    /// <returns></returns>
    private static List<JsonInitializerValue> SerializeDictionary(string key, IDictionary dictionary)
    {
        var array = new List<JsonInitializerValue>();
        foreach (DictionaryEntry dictionaryEntry in dictionary)
        {
            // Each entry becomes its own value under the same key, with the entry key's ToString()
            // as ExtraKey; for example, {"a":1,"b":2} under key "Items" gives two values with
            // ExtraKey "a" and "b".
            var jsonInitializerValue = new JsonInitializerValue { Key = key, ExtraKey = dictionaryEntry.Key.ToString()! };

            // Converters.Serialize either uses a registered converter or sets the raw value tagged
            // with the runtime type name, and the result is handed to array.Add through Apply.
            Converters
                .Serialize<JsonInitializerValue>(dictionaryEntry.Value, jsonInitializerValue)
                .Apply(array.Add);
        }

        return array;
    }

    private static List<JsonInitializerValue> SerializeCollection(string key, ICollection collection)
    {
        var array = new List<JsonInitializerValue>();
        foreach (var o in collection)
        {
            // Elements are emitted in enumeration order, each as a separate value with the same
            // key and no ExtraKey, so their order is all that tells them apart.
            var jsonInitializerValue = new JsonInitializerValue { Key = key };
            Converters
                .Serialize<JsonInitializerValue>(o, jsonInitializerValue)
                .Apply(array.Add);
        }

        return array;
    }
}
