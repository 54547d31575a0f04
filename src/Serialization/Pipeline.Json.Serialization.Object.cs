/*
 * Writes game objects to JSON. ConvertToJsonObject walks an object's serializable fields, its
 * components and its children recursively into one JsonObject tree, and Write saves that tree to a
 * path via Pipeline.SafeSave. ConvertToJsonSceneObject is the scene-side entry point: it saves the
 * object to its own .gameobj file in the scene directory. It then returns a scene entry holding
 * that path plus the transform's position, rotation and scale as three-element arrays.
 */
using System.IO;
using Solteto.Core.Object;
using Solteto.Discovery.Context;
using Solteto.Pipeline.Json.Types;
using Solteto.Pipeline.Serialization;
using Solteto.Util;

namespace Solteto.Pipeline.Json.Serialization;

public class GameObjectPipelineSerializer : PipelineSerializer
{
    protected override void SerializeInternal(object obj)
    {
    }
}

internal class GameObjectSerializer : IContentWriter<GameObject>
{
    public void Write(string path, GameObject value)
    {
        JsonObject jsonObject = ConvertToJsonObject(value);
        Pipeline.SafeSave(path, p => JsonPipeline.Serialize(p, jsonObject), true);
    }

    //Convert Methods
    public static JsonSceneObject ConvertToJsonSceneObject(string sceneDirectory, GameObject gameObject)
    {
        // The file name comes from the object's Name, so objects with the same name in one scene
        // directory map to the same file; for example, "Player" gives Player.gameobj.
        string objectPath = Path.Join(sceneDirectory, $"{gameObject.Name}.gameobj");
        Pipeline.SafeSave(objectPath,
            path => { JsonPipeline.Serialize(path, ConvertToJsonObject(gameObject)); },
            true);

        var position = gameObject.Transform.Position;
        var rotation = gameObject.Transform.Rotation;
        var localScale = gameObject.Transform.Scale;
        return new JsonSceneObject()
        {
            Position = [position.X, position.Y, position.Z],
            Rotation = [rotation.X, rotation.Y, rotation.Z],
            Scale = [localScale.X, localScale.Y, localScale.Z],
            Ref = objectPath
        };
    }

    public static JsonObject ConvertToJsonObject(GameObject gameObject)
    {
        var context = EntityContext.Get(gameObject);
        var attribute = context.GetAnnotation<SerializedAttribute>();
        var jObject = new JsonObject() { Name = gameObject.Name };
        // Inherited fields are included only when the type's Serialized annotation carries
        // IncludeSuperClass; declared fields are always considered.
        bool includeSuper = attribute?.Flags.HasFlag(SerializedFlags.IncludeSuperClass) == true;

        foreach (var fieldContext in context.Fields
                     .Where(f => f.IsDeclared || includeSuper))
        {
            var jValue = new JsonField();
            // Fields that the value serializer rejects are not added: skipped fields, read-only
            // fields, or fields whose converter wrote nothing.
            if (!JsonValueSerializer.Update(jValue, fieldContext, attribute)) continue;
            jObject.Fields.Add(fieldContext.Name, jValue);
        }

        // A component is serialized unless it carries NoInheritSerialization; a component that
        // also carries IsBaseComponent is kept regardless.
        foreach (var component in gameObject.Components
                     .Where(c => !c.Flags.HasFlag(ComponentFlags.NoInheritSerialization) ||
                                 c.Flags.HasFlag(ComponentFlags.IsBaseComponent)))
        {
            ComponentSerializer.ConvertToJsonComponent(component)
                .Apply(jObject.Components.Add);
        }

        // Each child is converted recursively, so the whole subtree is embedded inline in this one
        // JsonObject rather than written to separate files.
        foreach (var child in gameObject.GetChildren(false))
        {
            jObject.Children.Add(ConvertToJsonObject(child));
        }

        return jObject;
    }
}
