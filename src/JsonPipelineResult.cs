/*
 * Holds what a load produced: the assembled scenes, the shared attribute map and the game
 * settings, each exposed exactly as passed in.
 */
using System.Collections.Generic;
using Solteto.Core;
using Solteto.Core.Object;
using Solteto.Pipeline.Util;

namespace Solteto.Pipeline.Json;

internal class JsonPipelineResult : IPipelineResult
{
    public JsonPipelineResult(IReadOnlyList<PipelineScene> scenes, Dictionary<object, Attributes> attributes, SerializableGameSettings settings)
    {
        Attributes = attributes;
        Scenes = scenes;
        Settings = settings;
    }

    public Dictionary<object, Attributes> Attributes { get; }
    public IReadOnlyList<PipelineScene> Scenes { get; }
    public SerializableGameSettings Settings { get; }
}
