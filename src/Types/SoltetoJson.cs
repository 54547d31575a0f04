/*
 * Root project file: format version, refs to each scene file, and game settings; saving writes
 * CurrentVersion.
 */
using System.Collections.Generic;
using Solteto.Core.Object;
using Solteto.Pipeline.Util;

namespace Solteto.Pipeline.Json.Types;

internal class SoltetoJson
{
    public const int CurrentVersion = 0;
    public ulong Version { get; set; }

    public List<JsonRef> Scenes { get; set; } = new();

    public SerializableGameSettings Settings { get; set; } = new();
}
