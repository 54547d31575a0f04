// Stand-in for the game engine (Solteto.Discovery.Context): not the engine, only the members that
// the plug-in, the example and the tests call.
using System.Reflection;
using System.Runtime.CompilerServices;
using Solteto.Core.Object;
using Solteto.Pipeline.Util;

namespace Solteto.Discovery.Context;

/// <summary>
/// What reflection tells about one object: its class's annotations and its fields.
/// </summary>
public class EntityContext
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private readonly object entity;

    private EntityContext(object entity)
    {
        this.entity = entity;
    }

    public static EntityContext Get(object entity) => new(entity);

    /// <summary>
    /// The attribute of type <typeparamref name="T"/> on the object's class, if any.
    /// </summary>
    public T? GetAnnotation<T>() where T : Attribute => this.entity.GetType().GetCustomAttribute<T>();

    /// <summary>
    /// Whether the object's class overrides <see cref="Component.InitializeFromPipeline"/>.
    /// </summary>
    public bool OverridesInitializeFromPipeline =>
        this.entity.GetType().GetMethod(nameof(Component.InitializeFromPipeline), [typeof(PipelineInitializer)]) is { } method
        && method.DeclaringType != typeof(Component);

    /// <summary>
    /// Every instance field and property of the object, inherited ones too, compiler-made backing
    /// fields left out.
    /// </summary>
    public IEnumerable<FieldContext> Fields
    {
        get
        {
            for (var type = this.entity.GetType(); type != null; type = type.BaseType)
            {
                var fields = type.GetFields(Members).Where(f => !f.IsDefined(typeof(CompilerGeneratedAttribute)));
                var properties = type.GetProperties(Members).Where(p => p.GetIndexParameters().Length == 0);
                foreach (var member in fields.Cast<MemberInfo>().Concat(properties))
                    yield return new FieldContext(this.entity, member);
            }
        }
    }
}

/// <summary>
/// One field or property of an object.
/// </summary>
public class FieldContext(object entity, MemberInfo member)
{
    public string Name => member.Name;

    public Type Type => member is FieldInfo info ? info.FieldType : ((PropertyInfo)member).PropertyType;

    /// <summary>
    /// Declared by the object's own class.
    /// </summary>
    public bool IsDeclared => member.DeclaringType == entity.GetType();

    /// <summary>
    /// A readonly field, or a property without a setter.
    /// </summary>
    public bool IsReadOnly => member is FieldInfo info ? info.IsInitOnly : !((PropertyInfo)member).CanWrite;

    internal bool IsPublic => member is FieldInfo info ? info.IsPublic : ((PropertyInfo)member).GetMethod?.IsPublic == true;

    public T? GetValue<T>() => (T?)(member is FieldInfo info ? info.GetValue(entity) : ((PropertyInfo)member).GetValue(entity));

    public T? GetAnnotation<T>() where T : Attribute => member.GetCustomAttribute<T>();
}
