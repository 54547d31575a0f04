/*
 * Serialized component: name, full class name, and either field values by name or initializer
 * values.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Solteto.Pipeline.Json.Types;

internal class JsonComponent
{
    public string Name { get; set; }
    
    public Dictionary<string, JsonField> Fields { get; set; } = new();

    public string Class { get; set; }
    public JsonInitializer Initializer { get; set; }
}
