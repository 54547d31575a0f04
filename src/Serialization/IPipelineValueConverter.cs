/*
 * Untyped converter contract over object values, exposing the handled type and the type name
 * stored in pipeline values.
 */
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Serialization;

interface IPipelineValueConverter
{
    Type TargetType { get; }

    string PipelineContentName { get; }

    internal JsonPipelineValue? Serialize(object value, JsonPipelineValue pipelineValue);

    internal object Deserialize(JsonPipelineValue pipelineValue);
}
