/*
 * A pipeline value tagged with the key it was written under.
 */
using System.Text.Json.Nodes;

namespace Solteto.Pipeline.Json.Types;

internal class JsonInitializerValue : JsonPipelineValue
{
    public string Key { get; set; }

    public string ExtraKey { get; set; }
}
