// Stand-in for the game engine (Solteto.Pipeline.Util): not the engine, only the members that the
// plug-in, the example and the tests call.
using Microsoft.Xna.Framework;
using Solteto.Pipeline.Template;

namespace Solteto.Pipeline.Util;

/// <summary>
/// A loaded scene and its object templates.
/// </summary>
public class PipelineScene(string name, List<GameObjectTemplate> objects)
{
    /// <summary>
    /// The file each object template was loaded from.
    /// </summary>
    public static Dictionary<GameObjectTemplate, string> TemplateRefs { get; } = new();

    public string Name { get; } = name;

    public List<GameObjectTemplate> Objects { get; } = objects;

    /// <summary>
    /// The folder of the scene file.
    /// </summary>
    public string Location { get; set; } = "";

    /// <summary>
    /// The folder of the scene's object files: <see cref="Location"/> joined with the scene's name
    /// less its spaces.
    /// </summary>
    public string ContentDirectory => Path.Join(this.Location, this.Name.Replace(" ", ""));
}

/// <summary>
/// The game's settings, as the project file stores them.
/// </summary>
public class SerializableGameSettings;

public static class VectorHelper
{
    public static Vector3 Vector3FromFloats(List<float> floats) => new(floats[0], floats[1], floats[2]);
}

/// <summary>
/// The keyed entries that a component reads back in
/// <see cref="Core.Object.Component.InitializeFromPipeline"/>.
/// </summary>
public class PipelineInitializer
{
    public List<KeyValuePair<string, PipelineContent>> Entries { get; } = [];

    /// <summary>
    /// Writes one entry of a component.
    /// </summary>
    public abstract class Writer
    {
        public abstract void Write(string key, string? extraKey, object? value);
    }
}
