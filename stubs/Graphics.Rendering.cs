// Stand-in for the game engine (Solteto.Graphics.Rendering): not the engine and no renderer, only
// the members that the plug-in, the example and the tests call.
namespace Solteto.Graphics.Rendering;

/// <summary>
/// A named region of a texture.
/// </summary>
public class TextureMask(float x, float y, float width, float height)
{
    public float X { get; } = x;

    public float Y { get; } = y;

    public float Width { get; } = width;

    public float Height { get; } = height;

    public string Name { get; set; } = "";

    public bool Enabled { get; set; }
}
