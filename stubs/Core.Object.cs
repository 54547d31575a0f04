// Stand-in for the game engine (Solteto.Core.Object): not the engine, only the members that the
// plug-in, the example and the tests call.
using Microsoft.Xna.Framework;
using Solteto.Pipeline.Util;

namespace Solteto.Core.Object;

/// <summary>
/// A live game object with its transform, components and children.
/// </summary>
public class GameObject
{
    private readonly List<GameObject> children = [];

    public string Name { get; set; } = "";

    public Transform Transform { get; } = new();

    public List<Component> Components { get; } = [];

    public void AddChild(GameObject child) => this.children.Add(child);

    /// <summary>
    /// The direct children, or with <paramref name="recursive"/> every descendant.
    /// </summary>
    public IEnumerable<GameObject> GetChildren(bool recursive) =>
        recursive ? this.children.SelectMany(c => c.GetChildren(true).Prepend(c)) : this.children;
}

public class Transform
{
    public Vector3 Position { get; set; }

    public Vector3 Rotation { get; set; }

    public Vector3 Scale { get; set; } = Vector3.One;
}

/// <summary>
/// A part of a game object's behaviour.
/// </summary>
public class Component
{
    public string Name { get; set; } = "";

    public ComponentFlags Flags { get; set; }

    /// <summary>
    /// A component overrides this to read the entries it was saved with.
    /// </summary>
    public virtual void InitializeFromPipeline(PipelineInitializer initializer)
    {
    }
}

[Flags]
public enum ComponentFlags
{
    NoInheritSerialization = 1,
    IsBaseComponent = 2
}
