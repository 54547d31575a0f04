using Microsoft.Xna.Framework;
using Solteto.Core;
using Solteto.Core.Object;
using Solteto.Graphics;
using Solteto.Graphics.Animate;
using Solteto.Pipeline.Serialization;
using Solteto.Pipeline.Util;

namespace SampleGame;

/// <summary>
/// The sample game's own components, which its project names.
/// </summary>
[Serialized]
public class Stats : Component
{
    public int Health;
    public string Title = "";
    public Facing Facing;
}

public enum Facing
{
    Left,
    Right
}

[Serialized]
public class Look : Component
{
    public Color Tint;
    public Size Size;
    public Vector3 Offset;
    public Sprite? Portrait;
    public CellSprite? Icon;
    public Animation2D? Walk;
}

/// <summary>
/// Saved through its initializer: one entry per item.
/// </summary>
[Serialized]
public class Inventory : Component
{
    public List<string> Items = [];

    public override void InitializeFromPipeline(PipelineInitializer initializer)
    {
        this.Items = initializer.Entries.Where(e => e.Key == nameof(this.Items)).Select(e => e.Value.Read<string>()!).ToList();
    }
}
