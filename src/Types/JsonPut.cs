/*
 * Wraps a list of field values under a Put property.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Solteto.Pipeline.Json.Types;

internal class JsonPut
{
	public List<JsonField> Put { get; set; } = new();
}
