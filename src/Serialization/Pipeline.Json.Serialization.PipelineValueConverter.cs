/*
 * Gives typed converters a default reference-based conversion. Serializing stores the value's
 * pipeline path in Ref and the converter's content name in Type, and deserializing loads T back
 * from Ref. The explicit non-generic members only cast and forward, so classes such as
 * CellSpriteConverter replace just the typed methods.
 */
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Serialization;

internal interface IPipelineValueConverter<T> : IPipelineValueConverter
{
    Type IPipelineValueConverter.TargetType => typeof(T);

    internal JsonPipelineValue Serialize(T value, JsonPipelineValue pipelineValue)
    {
        string path = Pipeline.PathOf(value!);
        pipelineValue.Ref = path;
        pipelineValue.Type = PipelineContentName;
        return pipelineValue;
    }

    internal T? Deserialize(JsonPipelineValue pipelineValue)
    {
        return Pipeline.Load<T>(pipelineValue.Ref);
    }

    JsonPipelineValue IPipelineValueConverter.Serialize(object value, JsonPipelineValue pipelineValue)
    {
        return Serialize((T)value, pipelineValue);
    }

    object? IPipelineValueConverter.Deserialize(JsonPipelineValue pipelineValue)
    {
        return Deserialize(pipelineValue);
    }
}
