// Stand-in for the game engine (Solteto.Graphics.Animate): not the engine, only the members that
// the plug-in, the example and the tests call.
namespace Solteto.Graphics.Animate;

/// <summary>
/// A 2D animation: key frames played in order.
/// </summary>
public class Animation2D(string name)
{
    public string Name { get; } = name;

    public bool Repeat { get; set; }

    public List<KeyFrame2D> KeyFrames { get; } = [];
}

public class KeyFrame2D(Sprite sprite, float duration)
{
    public Sprite Sprite { get; set; } = sprite;

    public float Duration { get; } = duration;
}
