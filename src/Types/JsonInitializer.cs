/*
 * Ordered keyed values used to initialize a component.
 */
using System.Collections.Generic;

namespace Solteto.Pipeline.Json.Types;

internal class JsonInitializer
{
    public List<JsonInitializerValue> Values { get; set; } = [];
}
