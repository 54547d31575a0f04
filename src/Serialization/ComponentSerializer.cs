/*
 * Converts a live component into its JSON form, reading its serialization flags and fields from
 * the component's entity context. A component flagged DoNotSerialize yields null; any other keeps
 * either initializer values or named field values, never both.
 */
using System.Linq;
using Solteto.Core.Object;
using Solteto.Discovery.Context;
using Solteto.Pipeline.Serialization;
using Solteto.Pipeline.Json.Types;

namespace Solteto.Pipeline.Json.Serialization;

internal class ComponentSerializer
{
    internal static ComponentSerializer Instance = new ComponentSerializer();
    
    internal static JsonComponent? ConvertToJsonComponent(Component component)
    {
        var context = EntityContext.Get(component);
        var serializedAttribute = context.GetAnnotation<SerializedAttribute>();
        if (serializedAttribute != null && serializedAttribute.Flags.HasFlag(SerializedFlags.DoNotSerialize))
            return null;

        var jsonComponent = new JsonComponent
        {
            Name = component.Name,
            Class = component.GetType().FullName
        };
        // A missing attribute gives null here, so superclass fields are included only when the
        // flag is explicitly set.
        var includeSuper = serializedAttribute?.Flags.HasFlag(SerializedFlags.IncludeSuperClass) == true;

        // Without an attribute, PreferFields counts as unset, so a component overriding pipeline
        // initialization is written through its initializer.
        if (context.OverridesInitializeFromPipeline && serializedAttribute?.Flags.HasFlag(SerializedFlags.PreferFields) != true)
        {
            var initializer = new JsonInitializer();
            foreach (var field in context.Fields.Where(f => f.IsDeclared || includeSuper))
                initializer.Values.AddRange(JsonValueSerializer.Update(field.Name, field, serializedAttribute)!);
            
            jsonComponent.Initializer = initializer;
            return jsonComponent;
        }
        foreach (var field in context.Fields.Where(f => f.IsDeclared || includeSuper))
        {
            var jsonField = new JsonField(); 
            // Only fields the value serializer accepts are kept, keyed by field name.
            if (JsonValueSerializer.Update(jsonField, field, serializedAttribute))
                jsonComponent.Fields[field.Name] = jsonField;
        }
        return jsonComponent;
    }
}
