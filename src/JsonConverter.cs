using System.Text.Json;
using System.Text.Json.Nodes;

namespace Solteto.Pipeline.Json;

/// <summary>
/// Reads JSON nodes into values with the pipeline's serializer options.
/// </summary>
internal static class JsonConverter
{
    /// <summary>
    /// Turns the given <paramref name="node"/> into an instance of <typeparamref name="T"/>.
    /// </summary>
    public static T? Convert<T>(JsonNode node) => node.Deserialize<T>(JsonPipeline.SerializerOptions);
}
