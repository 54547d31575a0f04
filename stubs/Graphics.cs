// Stand-in for the game engine (Solteto.Graphics): not the engine and no renderer, only the members
// that the plug-in, the example and the tests call.
using Microsoft.Xna.Framework.Graphics;
using Solteto.Graphics.Rendering;

namespace Solteto.Graphics;

/// <summary>
/// A stand-in for the renderer's texture: it keeps the path of the file it was read from.
/// </summary>
public class TextureS
{
    internal TextureS(string path)
    {
        this.Path = path;
    }

    public string Path { get; }

    /// <summary>
    /// Reads the texture file; throws when it can't.
    /// </summary>
    public static TextureS FromFile(GraphicsDevice? device, string path)
    {
        File.ReadAllBytes(path);
        return new TextureS(path);
    }
}

public static class Graphics
{
    /// <summary>
    /// The texture given in place of one that can't be loaded.
    /// </summary>
    public static TextureS BlankTexture { get; } = new("");
}

/// <summary>
/// A drawable over a texture.
/// </summary>
public class Sprite
{
    protected Sprite(string path)
    {
        this.Path = path;
    }

    public static Sprite Empty { get; } = new("");

    public string Path { get; }

    public static Sprite Of(TextureS texture) => new(texture.Path);
}

/// <summary>
/// One cell of a sprite sheet.
/// </summary>
public class CellSprite(SpriteSheet spriteSheet, int selection) : Sprite(spriteSheet.Path)
{
    public SpriteSheet SpriteSheet { get; } = spriteSheet;

    public int Selection { get; } = selection;
}

/// <summary>
/// A texture and its named regions.
/// </summary>
public class SpriteSheet(TextureS texture)
{
    public string Name { get; set; } = "";

    public string Path { get; set; } = "";

    public TextureS Texture { get; } = texture;

    public List<TextureMask> Regions { get; } = [];
}
