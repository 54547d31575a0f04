/*
 * Builds templates from deserialized JSON. An object template takes its name, then its component
 * templates, then recursively built child templates, so a whole object tree is built depth first.
 * A component's class is resolved by name and its fields are matched to data members by name.
 * Every value, whether a field or an initializer entry, passes through LoadContent, which prefers
 * a registered converter and otherwise keeps the raw JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Solteto.Core;
using Solteto.Core.Exception;
using Solteto.Backend.Reflections;
using Solteto.Backend.Util;
using Solteto.Logging;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;
using Solteto.Pipeline.Template;
using JsonObject = Solteto.Pipeline.Json.Types.JsonObject;
using JsonValue = System.Text.Json.Nodes.JsonValue;

namespace Solteto.Pipeline.Json;

internal class TemplateConstructor
{
    private static readonly Logger Logger = LoggerFactory.GetLogger();

    public TemplateConstructor(SharedPipelineContext context)
    {
    }

    private class PipelineContentFactory // Remember to register in Converters!!!!
    {
        public static PipelineContent LoadContent(JsonPipelineValue jsonData)
        {
            // A missing converter and a converter that yields null both fall back to raw JSON
            // content, so values of unknown types still load.
            var value = Converters.GetConverter(jsonData.Type)?.Deserialize(jsonData);
            if (value is null)
                return PipelineContent.Json(jsonData.InnerJsonValue);
            return PipelineContent.Static(value);
        }
    }

    public GameObjectTemplate CreateObjectTemplate(JsonObject jsonObject)
    {
        var gameObjectTemplate = new GameObjectTemplate();
        this.Update(gameObjectTemplate, jsonObject);
        return gameObjectTemplate;
    }

    /// <summary>
    /// Adds to what the template already holds and clears nothing first.
    /// </summary>
    public void Update(GameObjectTemplate gameObjectTemplate, JsonObject jsonObject)
    {
        gameObjectTemplate.Name = jsonObject.Name;
        jsonObject.Components.ForEach(c => gameObjectTemplate.AddComponentTemplate(this.CreateComponentTemplate(c)));
        jsonObject.Children.ForEach(c => gameObjectTemplate.AddChildTemplate(this.CreateObjectTemplate(c)));
    }

    public ComponentTemplate CreateComponentTemplate(JsonComponent jsonComponent)
    {
        var componentTemplate = new ComponentTemplate(TypeCache.Get(jsonComponent.Class))
        {
            Name = jsonComponent.Name
        };

        var fieldTemplates = new List<FieldTemplate>();
        foreach (var (fieldName, fieldData) in jsonComponent.Fields)
        {
            var fieldInfo = DataMembers.Find(componentTemplate.ComponentType, fieldName);
            // A name with no matching member on the component type is logged and skipped, so the
            // rest of the component still loads.
            if (fieldInfo == null)
            {
                Logger.Warn("Member not found \"{}\" in {}", fieldName, componentTemplate.ComponentType);
                continue;
            }
            var fieldTemplate = new FieldTemplate(fieldInfo, PipelineContentFactory.LoadContent(fieldData!));
            fieldTemplates.Add(fieldTemplate);
        }
        componentTemplate.FieldTemplates.AddRange(fieldTemplates);
        
        // Components saved through their fields carry no initializer and end here.
        if (jsonComponent.Initializer == null)
            return componentTemplate;

        // Do tha init for the component
        var initializer = new FlexPipelineInitializer();
        // Each value is added under its key in the order it was stored.
        foreach (var value in jsonComponent.Initializer.Values)
        {
            var pipelineValue = PipelineContentFactory.LoadContent(value);
            initializer.Add(value.Key!, pipelineValue);
        }

        componentTemplate.Initializer = initializer;
        return componentTemplate;
    }
}
