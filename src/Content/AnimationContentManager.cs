/*
 * Loads and writes 2D animations as JSON, and resolves animation references inside other pipeline
 * values. Load deserializes a JsonAnimation and turns each JSON keyframe into a KeyFrame2D whose
 * sprite is loaded through the pipeline, either as a plain texture sprite or as one cell of a
 * sprite sheet. Write does the reverse: it records each sprite's path and, for cell sprites, the
 * sheet path and the selected cell. Deserialize loads the animation that a pipeline value's Ref
 * points to.
 */
using Solteto.Core.Exception;
using Solteto.Graphics;
using Solteto.Graphics.Animate;
using Solteto.Pipeline.Json.Extra;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Util;

namespace Solteto.Pipeline.Json.Content;

internal class AnimationContentManager : IContentManager<Animation2D>, IPipelineValueConverter<Animation2D>
{
	public string PipelineContentName => "ANIMATION2D";
    public Animation2D Load(string path)
	{
        // ThrowIfNull turns a null deserialization result into an exception instead of building an
        // animation from nothing.
        var animation = JsonPipeline.Deserialize<JsonAnimation>(path).ThrowIfNull();
        var result = new Animation2D(animation.Name)
        {
            Repeat = animation.Repeat,

        };
        result.KeyFrames.AddRange(animation.Keyframes.Select(ParseKeyFrame));

        return result;
    }

    private static KeyFrame2D ParseKeyFrame(JsonKeyFrame jsonKeyFrame)
    {
        KeyFrame2D keyFrame2D = new(Sprite.Empty, jsonKeyFrame.Duration);
        // A missing SpriteType means a plain texture at Path; "cell" means Reference indexes a
        // cell in the sheet at Path; any other value stops loading with a ContentException.
        switch (jsonKeyFrame.SpriteType)
        {
            case null:
                keyFrame2D.Sprite = Sprite.Of(Pipeline.Load<TextureS>(jsonKeyFrame.Path));
                break;
            case "cell":
                keyFrame2D.Sprite = new CellSprite(Pipeline.Load<SpriteSheet>(jsonKeyFrame.Path),
                    jsonKeyFrame.Reference);
                break;
            default:
                throw new Solteto.Pipeline.Exception.ContentException($"Unknown SpriteType \"{jsonKeyFrame.SpriteType}\"");
        }

        return keyFrame2D;
    }

    public void Write(string path, Animation2D value)
    {
        var jAnimation = new JsonAnimation
        {
            Name = value.Name,
            Repeat = value.Repeat,
            Keyframes = value.KeyFrames.Select(SerializeKeyFrame).ToList()
        };

        JsonPipeline.Serialize(path, jAnimation);
    }

    private static JsonKeyFrame SerializeKeyFrame(KeyFrame2D keyFrame2D)
    {
        JsonKeyFrame result = new()
        {
            Path = keyFrame2D.Sprite.Path,
            Duration = keyFrame2D.Duration,
        };

        // For cell sprites, Path is overwritten with the sheet's path and the selection is stored,
        // so the data matches the "cell" case in ParseKeyFrame.
        if (keyFrame2D.Sprite is CellSprite cellSprite)
        {
            result.SpriteType = "cell";
            result.Reference = cellSprite.Selection;
            result.Path = cellSprite.SpriteSheet.Path;
        }
        
        return result;
    }

    public Animation2D Deserialize(Types.JsonPipelineValue pipelineValue)
    {
        return Pipeline.Load<Animation2D>(pipelineValue.Ref);
    }
}
