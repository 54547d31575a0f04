using System.Collections.Generic;
using Solteto.Pipeline.Json.Util;

namespace Solteto.Pipeline.Json.Types;

/// <summary>
/// An ordered list of keyed values that a component reads back from the pipeline.
/// </summary>
internal class JsonInitializer
{
    public List<JsonInitializerValue> Values { get; set; } = [];
}
