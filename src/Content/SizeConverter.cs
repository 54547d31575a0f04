/*
 * Converts a Size to and from a pipeline value tagged SIZE, stored as a JSON array holding width
 * then height.
 */
using System.Text.Json.Nodes;
using Solteto.Core;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Content;

internal class SizeConverter : IPipelineValueConverter<Size>
{
    public string PipelineContentName => "SIZE";

    public JsonPipelineValue? Serialize(Size value, JsonPipelineValue pipelineValue)
    {
        pipelineValue.Type = PipelineContentName;
        pipelineValue.RawData = new JsonArray
        {
            JsonValue.Create(value.Width),
            JsonValue.Create(value.Height)
        };

        return pipelineValue;
    }

    public Size Deserialize(JsonPipelineValue pipelineValue)
    {
        var raw = pipelineValue.RawData.AsArray();
        // Reads by position, so the array must have at least two elements; index 0 becomes width
        // and index 1 height, matching the order Serialize writes.
        return new Size(JsonConverter.Convert<int>(raw[0]), JsonConverter.Convert<int>(raw[1]));
    }
}
