/*
 * Plain JSON shapes for animation and sprite sheet files. An animation holds a name, a repeat flag
 * and ordered keyframes. A keyframe holds a path, a cell reference, a duration and an optional
 * sprite type. A sheet lists named regions of its texture.
 */
namespace Solteto.Pipeline.Json.Extra;

public class JsonAnimation
{
    public string Name { get; set; } = null!;

    public bool Repeat { get; set; }
    public List<JsonKeyFrame> Keyframes { get; set; } = [];
}

public class JsonKeyFrame
{
    public string Path { get; set; } = null!;
    public int Reference { get; set; }
    public float Duration { get; set; }
    public string? SpriteType { get; set; }
}

public class JsonSpriteSheet
{
    public int Version { get; set; }
    public string Texture { get; set; } = null!;
    public List<Sprite> Sprites { get; set; } = [];

    public class Sprite
    {
        public string Name { get; set; } = null!;
        public float[] Region { get; set; } = null!;
    }
}
