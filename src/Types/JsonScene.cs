/*
 * Scene file contents: name, whether it was the current scene when saved, and the objects it
 * places by ref.
 */
using System.Collections.Generic;

namespace Solteto.Pipeline.Json.Types;

internal class JsonScene
{
    public string Name { get; set; }

    public bool IsPrimary { get; set; }

    public List<JsonSceneObject> Objects { get; set; } = new();
}

internal class JsonSceneObject : JsonRef
{
    public float[] Position { get; set; } = new float[3]; 
    public float[] Rotation { get; set; } = new float[3]; 
    public float[] Scale { get; set; } = { 1, 1, 1 };
}
