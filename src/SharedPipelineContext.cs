using System.Collections.Generic;
using Solteto.Core;

namespace Solteto.Pipeline.Json;

/// <summary>
/// A shared context used for maintaining state across different pipelined files.
/// </summary>
internal class SharedPipelineContext
{
    /// <summary>
    /// A dictionary mapping any object to its memoized attributes.
    /// </summary>
    public Dictionary<object, Attributes> Attributes { get; } = new();
}
