// Stand-in for the game engine (Solteto.Pipeline.Template): not the engine, only the members that
// the plug-in, the example and the tests call.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Microsoft.Xna.Framework;
using Solteto.Backend.Reflections;
using Solteto.Core.Object;
using Solteto.Pipeline.Util;
using Solteto.Util;

namespace Solteto.Pipeline.Template;

/// <summary>
/// What a game object is created from.
/// </summary>
public class GameObjectTemplate : CreatorTemplate
{
    public string Name { get; set; } = "";

    public List<ComponentTemplate> Components { get; } = [];

    public List<GameObjectTemplate> Children { get; } = [];

    public PipelineScene? Scene { get; set; }

    public Vector3 Position { get; set; }

    public Vector3 Rotation { get; set; }

    public Vector3 Scale { get; set; } = Vector3.One;

    public void AddComponentTemplate(ComponentTemplate template) => this.Components.Add(template);

    public void AddChildTemplate(GameObjectTemplate template) => this.Children.Add(template);

    /// <summary>
    /// Creates a live game object with this template's transform, components and children.
    /// </summary>
    public GameObject Create()
    {
        var gameObject = new GameObject { Name = this.Name };
        gameObject.Transform.Position = this.Position;
        gameObject.Transform.Rotation = this.Rotation;
        gameObject.Transform.Scale = this.Scale;
        gameObject.Components.AddRange(this.Components.Select(c => c.Create()));
        foreach (var child in this.Children)
            gameObject.AddChild(child.Create());
        return gameObject;
    }
}

/// <summary>
/// What a component is created from: its class, its field contents and its initializer.
/// </summary>
public class ComponentTemplate(Type componentType) : CreatorTemplate
{
    public Type ComponentType { get; } = componentType;

    public string Name { get; set; } = "";

    public List<FieldTemplate> FieldTemplates { get; } = [];

    public PipelineInitializer? Initializer { get; set; }

    /// <summary>
    /// Creates a live component: each field template's content set on its member, then the
    /// initializer handed to the component.
    /// </summary>
    public Component Create()
    {
        var component = (Component)Constructors.Construct(this.ComponentType)!;
        component.Name = this.Name;
        foreach (var field in this.FieldTemplates)
        {
            if (field.Member is FieldInfo info)
                info.SetValue(component, field.Content.Read(info.FieldType));
            else if (field.Member is PropertyInfo property)
                property.SetValue(component, field.Content.Read(property.PropertyType));
        }
        this.Initializer.Apply(component.InitializeFromPipeline);
        return component;
    }
}

/// <summary>
/// The content of one field or property of a component.
/// </summary>
public class FieldTemplate(MemberInfo member, PipelineContent content)
{
    public MemberInfo Member { get; } = member;

    public PipelineContent Content { get; } = content;
}

/// <summary>
/// A value that is ready (static), or JSON that is read into the member's type when it is used.
/// </summary>
public class PipelineContent
{
    private static readonly JsonSerializerOptions Options = new() { Converters = { new JsonStringEnumConverter() } };

    private PipelineContent(object? value, JsonNode? node)
    {
        this.Value = value;
        this.Node = node;
    }

    public object? Value { get; }

    public JsonNode? Node { get; }

    public static PipelineContent Json(JsonNode? node) => new(null, node);

    public static PipelineContent Static(object value) => new(value, null);

    /// <summary>
    /// The static value, or the JSON read into <typeparamref name="T"/>.
    /// </summary>
    public T? Read<T>() => (T?)this.Read(typeof(T));

    /// <summary>
    /// The static value, or the JSON read into <paramref name="type"/>.
    /// </summary>
    public object? Read(Type type) => this.Value ?? this.Node.Deserialize(type, Options);
}

/// <summary>
/// An initializer whose entries are added one by one.
/// </summary>
public class FlexPipelineInitializer : PipelineInitializer
{
    public void Add(string key, PipelineContent content) => this.Entries.Add(new(key, content));
}
