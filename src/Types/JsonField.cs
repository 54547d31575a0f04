using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Solteto.Pipeline.Json.Types;

/// <summary>
/// A JSON-Serializable representation of data. This can either be inlined or be a reference.
/// </summary>
internal class JsonField : JsonPipelineValue
{
	/// <summary>
	/// Put holds nested named fields.
	/// </summary>
	public Dictionary<string, JsonField>? Put { get; set; }

	public Dictionary<string, string> Data { get; set; } = new();
}
