/*
 * Stores an XNA-framework Color inline as its packed 32-bit value in RawData, tagged COLOR, and
 * rebuilds it from that uint on reading. Unlike the interface's default path-based conversion, no
 * file reference is involved.
 */
using System.Text.Json.Nodes;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;
using Microsoft.Xna.Framework;

namespace Solteto.Pipeline.Json.Content;

internal class ColorConverter : IPipelineValueConverter<Color>
{
    public string PipelineContentName => "COLOR";

    public JsonPipelineValue Serialize(Color value, JsonPipelineValue pipelineValue)
    {
        pipelineValue.Type = PipelineContentName;
        pipelineValue.RawData = JsonValue.Create(value.PackedValue);
        return pipelineValue;
    }

    public Color Deserialize(JsonPipelineValue pipelineValue)
    {
        return new Color(pipelineValue.RawData!.GetValue<uint>());
    }
}
