// Stand-in for the game engine (Solteto.Core): not the engine, only the members that the
// plug-in, the example and the tests call.
using Microsoft.Xna.Framework.Graphics;
using Solteto.Core.Object;

namespace Solteto.Core;

/// <summary>
/// The running engine: its graphics device and its live scenes.
/// </summary>
public static class Engine
{
    /// <summary>
    /// The graphics device. There is no window here, so there is none.
    /// </summary>
    public static GraphicsDevice? Graphics => null;

    /// <summary>
    /// The live scenes.
    /// </summary>
    public static SceneManager Scenes { get; } = new();
}

/// <summary>
/// Holds the live scenes; the current one is the primary scene.
/// </summary>
public class SceneManager
{
    public List<Scene> All { get; } = [];

    public Scene? Current { get; set; }
}

/// <summary>
/// A live scene and its game objects.
/// </summary>
public class Scene(string name)
{
    public string Name { get; } = name;

    public List<GameObject> GameObjects { get; } = [];
}

/// <summary>
/// Memoized attributes of an object.
/// </summary>
public class Attributes;

/// <summary>
/// A width and a height.
/// </summary>
public readonly record struct Size(int Width, int Height);
