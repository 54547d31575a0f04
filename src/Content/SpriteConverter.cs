/*
 * Writes a Sprite as a pipeline value that references its path instead of embedding data, and
 * loads one by wrapping a texture loaded through the pipeline.
 */
using Solteto.Graphics;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Content;

internal class SpriteConverter : IPipelineValueConverter<Sprite>, IContentLoader<Sprite>
{
    public string PipelineContentName => "SPRITE";

    public Sprite Load(string path)
    {
        return Sprite.Of(Pipeline.Load<TextureS>(path));
    }

    public JsonPipelineValue? Serialize(Sprite value, JsonPipelineValue pipelineValue)
    {
        // An empty sprite produces null, so no reference is written for it.
        if (value == Sprite.Empty) return null;

        pipelineValue.Ref = value.Path;
        pipelineValue.Type = PipelineContentName;

        return pipelineValue;
    }
}
