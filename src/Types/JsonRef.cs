using Solteto.Pipeline.Json.Exception;

namespace Solteto.Pipeline.Json.Types;

/// <summary>
/// A representation of a reference within solteto. This simply includes a specific file Location which can be resolved.
/// </summary>
public class JsonRef
{
    /// <summary>
    /// A file path, resolved against the current working directory when loaded.
    /// </summary>
    public virtual string Ref { get; set; }

    public T LoadRef<T>()
    {
        // A file that deserializes to null is reported as a ContentRefException. A missing file
        // still throws from File.Open.
        var value = JsonPipeline.Deserialize<T>(this.Ref);
        if (value is null)
            throw new ContentRefException(this);
        return value;
    }
}
