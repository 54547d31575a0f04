/*
 * Turns component initializer values into JSON: each Write builds a keyed value and appends it to
 * the wrapped initializer, either through a registered converter or directly.
 */
using System;
using System.Collections.Generic;
using Solteto.Core.Object;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;
using Solteto.Pipeline.Util;

namespace Solteto.Pipeline.Json;

/// <inheritdoc />
public class JsonPipelineInitializer() : PipelineInitializer
{
    public List<string> Keys = [];
}

internal class JsonPipelineInitializerWriter(JsonInitializer jsonInitializer) : PipelineInitializer.Writer
{
    /// <inheritdoc />
    public override void Write(string key, string? extraKey, object? value)
    {
        var serializedValue = new JsonInitializerValue
        {
            Key = key,
            ExtraKey = extraKey
        };

        var type = value!.GetType();
        var converter = Converters.GetConverter(type);
        if (converter == null)
        {
            serializedValue.Set(value);
            // Tagged with the upper-cased short type name, so an int gives INT32.
            serializedValue.Type = type.Name.ToUpper();
        }
        else if (converter.Serialize(value, serializedValue) == null)
        {
            // A converter that returns null drops the value entirely.
            return;
        }
        jsonInitializer.Values.Add(serializedValue);
    }
}
