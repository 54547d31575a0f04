/*
 * Converts a CellSprite to and from a pipeline value: the sprite sheet's path goes in Ref and the
 * selected cell index goes in RawData. On reading, a missing RawData falls back to cell 0, and the
 * sheet is loaded from Ref through the pipeline.
 */
using System.Text.Json.Nodes;
using Solteto.Graphics;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Content;

internal class CellSpriteConverter : IPipelineValueConverter<CellSprite>
{
    public string PipelineContentName => "CELLSPRITE";
    public JsonPipelineValue Serialize(CellSprite value, JsonPipelineValue pipelineValue)
    {
        pipelineValue.Type = PipelineContentName;
        pipelineValue.Ref = value.SpriteSheet.Path;
        pipelineValue.RawData = JsonValue.Create(value.Selection);
        return pipelineValue;
    }

    public CellSprite Deserialize(JsonPipelineValue pipelineValue)
    {
        var selection = pipelineValue.RawData != null ? JsonConverter.Convert<int>(pipelineValue.RawData) : 0;
        return new CellSprite(Pipeline.Load<SpriteSheet>(pipelineValue.Ref), selection);
    }
}
