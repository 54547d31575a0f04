/*
 * Serialized game object: name, components, nested child objects and named fields; Class falls
 * back to the core GameObject type when absent.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Solteto.Pipeline.Json.Types;

internal class JsonObject
{
    public string Name { get; set; }
    
    public List<JsonObject> Children { get; set; } = new();
    
    public List<JsonComponent> Components { get; set; } = new();

    public Dictionary<string, JsonField> Fields { get; set; } = new();

    public string Class { get; set; } = "Solteto.Core.Object.GameObject";
}
