/*
 * Converts a Vector3 to and from a pipeline value tagged VECTOR3, holding x, y and z as a
 * three-element JSON array of floats.
 */
using System.Text.Json.Nodes;
using Microsoft.Xna.Framework;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Content;

internal class Vector3Converter : IPipelineValueConverter<Vector3>
{
    public string PipelineContentName => "VECTOR3";

    public JsonPipelineValue Serialize(Vector3 value, JsonPipelineValue pipelineValue)
    {
        JsonArray arr = new JsonArray();
        
        // Components are appended in x, y, z order, which Deserialize relies on.
        var (x, y, z) = value;
        arr.Add(JsonValue.Create(x));
        arr.Add(JsonValue.Create(y));
        arr.Add(JsonValue.Create(z));
        
        pipelineValue.Type = PipelineContentName;
        pipelineValue.RawData = arr;
        
        return pipelineValue;
    }

    public Vector3 Deserialize(JsonPipelineValue pipelineValue)
    {
        JsonArray jsonArray = pipelineValue.RawData.AsArray();
        
        // Elements are read by index, so the array needs at least three numeric entries.
        var x = jsonArray[0].GetValue<float>();
        var y = jsonArray[1].GetValue<float>();
        var z = jsonArray[2].GetValue<float>();

        return new Vector3(x, y, z);
    }
}
