// Stand-in for the game engine (Solteto.Pipeline.Serialization): not the engine, only the members
// that the plug-in, the example and the tests call.
using System.Reflection;
using Solteto.Discovery.Context;

namespace Solteto.Pipeline.Serialization;

/// <summary>
/// Marks a class or a member as stored by the pipeline.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
public class SerializedAttribute : Attribute
{
    public SerializedFlags Flags { get; set; }

    /// <summary>
    /// An <see cref="ICustomSerializer"/> that writes the value to a file of its own.
    /// </summary>
    public Type? CustomSerializer { get; set; }

    /// <summary>
    /// A copy for the class's members, without the class's custom serializer.
    /// </summary>
    public SerializedAttribute CloneForMember() => new() { Flags = this.Flags };

    /// <summary>
    /// Whether the flags say DoNotSerialize, or the member has no annotation of its own and is not public.
    /// </summary>
    public bool ShouldSkip(FieldContext field, bool memberHasOwnAnnotation) =>
        this.Flags.HasFlag(SerializedFlags.DoNotSerialize) || (!memberHasOwnAnnotation && !field.IsPublic);

    /// <summary>
    /// Whether the value's class is marked DoNotSerialize.
    /// </summary>
    public bool ShouldSkip(object? value) =>
        value?.GetType().GetCustomAttribute<SerializedAttribute>()?.Flags.HasFlag(SerializedFlags.DoNotSerialize) == true;
}

[Flags]
public enum SerializedFlags
{
    DoNotSerialize = 1,
    IncludeSuperClass = 2,
    PreferFields = 4
}

/// <summary>
/// A serializer that the engine runs on an object.
/// </summary>
public abstract class PipelineSerializer
{
    protected abstract void SerializeInternal(object obj);
}

/// <summary>
/// Writes a value to a file of its own and reads it back.
/// </summary>
public interface ICustomSerializer
{
    void Serialize(object? value, StreamWriter writer);

    object? Deserialize(string path);
}
