/*
 * Declares JsonPipelineSerializer, a PipelineSerializer whose SerializeInternal override throws
 * NotImplementedException.
 */
using Solteto.Pipeline.Json.Types;
using Solteto.Pipeline.Serialization;

namespace Solteto.Pipeline.Json.Serialization;

public class JsonPipelineSerializer : PipelineSerializer
{
    protected override void SerializeInternal(object obj)
    {
        throw new NotImplementedException();
    }
}
