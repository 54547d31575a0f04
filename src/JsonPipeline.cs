using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Solteto.Core;
using Solteto.Core.Exception;
using Solteto.Core.Object;
using Solteto.Discovery.Context;
using Solteto.Logging;
using Solteto.Pipeline.Json.Exception;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;
using Solteto.Pipeline.Template;
using Solteto.Pipeline.Util;
using Solteto.Util;
using JsonValue = System.Text.Json.Nodes.JsonValue;


namespace Solteto.Pipeline.Json;

/// <summary>
/// The JSON pipeline.
/// </summary>
internal class JsonPipeline : IPipeline
{
    private static readonly Logger Logger = LoggerFactory.GetLogger();

    private readonly SharedPipelineContext pipelineContext;
    private readonly TemplateConstructor templateConstructor;
    
    /// <summary>
    /// The serializer options to use for serializing and deserializing.
    /// </summary>
    public static readonly JsonSerializerOptions SerializerOptions = new(JsonSerializerOptions.Default)
    {
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        WriteIndented = true,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonPipeline"/> class.
    /// </summary>
    public JsonPipeline()
    {
        this.pipelineContext = new SharedPipelineContext();
        this.templateConstructor = new TemplateConstructor(this.pipelineContext);
    }

    /// <inheritdoc />
    public IPipelineResult Load(string gameDataPath)
    {
        // Scene refs in the project file are resolved relative to the project file's folder, so
        // the working directory is switched before deserializing and restored afterwards, also
        // when a scene throws. The path is made full first, as it would not hold after the switch.
        gameDataPath = Path.GetFullPath(gameDataPath);
        var current = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Path.GetDirectoryName(gameDataPath)!);
        try
        {
            // A document that deserializes to null is turned into an exception here instead of
            // failing later on a null Scenes list.
            var lyRoot = Deserialize<SoltetoJson>(gameDataPath).ThrowIfNull();
            // Scenes are built eagerly by ToList so every scene loads while the working directory
            // still points at the project folder.
            return new JsonPipelineResult(
                lyRoot.Scenes.Select(f => AssembleScene(f, this.templateConstructor)).ToList(),
                this.pipelineContext.Attributes,
                lyRoot.Settings);
        }
        finally
        {
            Directory.SetCurrentDirectory(current);
        }
    }

    /// <inheritdoc />
    public T Update<T>(object? value, T template) where T : CreatorTemplate
    {
        switch (value)
        {
            case Component component:
            {
                var componentTemplate = template.As<ComponentTemplate>();
                var jsonComponent = ComponentSerializer.ConvertToJsonComponent(component);
                // A component marked DoNotSerialize yields null, and the existing template is then
                // returned unchanged.
                if (jsonComponent == null)
                    return componentTemplate.As<T>();

                var constructedTemplate = this.templateConstructor.CreateComponentTemplate(jsonComponent);
                // The rebuilt template keeps the old UUID so that references to the template still
                // resolve after the update.
                constructedTemplate.UUID = componentTemplate.UUID;
                return constructedTemplate.As<T>();
                
            }
            case GameObject gameObject:
            {
                var gameObjectTemplate = template.As<GameObjectTemplate>();
                var jsonObject = GameObjectSerializer.ConvertToJsonObject(gameObject);
                
                var constructedTemplate = this.templateConstructor.CreateObjectTemplate(jsonObject);
                constructedTemplate.UUID = gameObjectTemplate.UUID;
                return constructedTemplate.As<T>();
            }
            default:
                // Only components and game objects can be turned back into templates. Any other
                // value, including null, is rejected.
                throw new ArgumentOutOfRangeException(nameof(value), value?.ToString());
        }
    }

    /// <inheritdoc />
    public string Save(GameSaveOptions gameSaveOptions)
    {
        // Create directories
        var saveLocation = Path.Join(gameSaveOptions.FileDirectory, gameSaveOptions.ProjectName + ".lyjson");
        // Without an explicit scenes directory, scenes go into a "Scenes" folder next to the
        // project file. The folder is made full, as the scene and object refs built from it are
        // resolved against other folders on load.
        var sceneDirectory = Path.GetFullPath(gameSaveOptions.ScenesDirectory ?? Path.Join(gameSaveOptions.FileDirectory, "Scenes"));
        Directory.CreateDirectory(sceneDirectory);

        var scenes = Engine.Scenes.All.Select(s =>
        {
            // Spaces are removed from the scene name for the folder, so "Main Menu" becomes
            // "MainMenu". Two names that differ only in spaces share a folder.
            var sceneContentDirectory = Path.Join(sceneDirectory, s.Name.Replace(" ", ""));
            Directory.CreateDirectory(sceneContentDirectory);

            // Each object is written into the scene's content folder, and the scene keeps only a
            // ref plus its transform.
            var objects = s.GameObjects.Select(obj => GameObjectSerializer.ConvertToJsonSceneObject(sceneContentDirectory, obj)).ToList();
            
            var sceneName = s.Name.Replace(" ", "") + ".scene";
            var scenePath = Path.Join(sceneDirectory, sceneName);
            var scene = new JsonScene
            {
                Name = s.Name,
                IsPrimary = Engine.Scenes.Current == s, 
                Objects = objects
            };
            
            // The returned ref holds the full scene path.
            Pipeline.SafeSave(scenePath, path => Serialize(path, scene), true);
            return new JsonRef   
            {
                Ref = scenePath
            };
        }).ToList();
        
        var gameModel = new SoltetoJson
        {
            Version = SoltetoJson.CurrentVersion,
            Scenes = scenes,
            Settings = gameSaveOptions.GameSettings
        };
        
        // The project file is written only after every scene file, so it lists scenes that were
        // already saved.
        Pipeline.SafeSave(saveLocation, path => Serialize(path, gameModel), false);
        
        return saveLocation;
    }

    /// <summary>
    /// Deserializes the JSON at the given <paramref name="path"/> into an instance of <typeparamref name="T"/>
    /// </summary>
    /// <param name="path">The path of the JSON document.</param>
    /// <typeparam name="T">The type into which to deserialize</typeparam>
    public static T? Deserialize<T>(string path)
    {
        using var stream = File.Open(path, FileMode.Open);
        return Deserialize<T>(stream);
    }

    /// <summary>
    /// Deserializes the given JSON in a <paramref name="stream"/> into an instance of <typeparamref name="T"/>
    /// </summary>
    /// <param name="stream">The stream containing the JSON.</param>
    /// <typeparam name="T">The type into which to deserialize</typeparam>
    public static T? Deserialize<T>(Stream stream) => JsonSerializer.Deserialize<T>(stream, SerializerOptions);
    
    /// <summary>
    /// Serializes the given <paramref name="value"/> to the given <paramref name="path"/>.
    /// </summary>
    /// <param name="path">The Location of where the serialized json should be stored.</param>
    /// <param name="value">The value to serialize.</param>
    public static void Serialize(string path, object value)
    {
#pragma warning disable
        using var fileStream = File.Open(path, FileMode.Create);
#pragma warning restore
        JsonSerializer.Serialize<object>(fileStream, value, SerializerOptions);
    }
    
    /// <summary>
    /// Loads one scene file and its object files, with object refs resolved against the scene's
    /// content directory.
    /// </summary>
    private static PipelineScene AssembleScene(JsonRef jsonRef, TemplateConstructor templateConstructor)
    {
        var current = Directory.GetCurrentDirectory();
        var sceneLocation = Path.GetDirectoryName(jsonRef.Ref)!;
        try
        {
            var sceneDef = jsonRef.LoadRef<JsonScene>();

            var sceneName = sceneDef.Name;
            var objects = new List<GameObjectTemplate>();
            var objRefs = new Dictionary<string, GameObjectTemplate>();
            
            var scene = new PipelineScene(sceneName, objects) { Location = sceneLocation };
            // Object refs are relative to the scene's content directory, so the working directory
            // is switched before the loop and restored in the finally block.
            Directory.SetCurrentDirectory(scene.ContentDirectory);
            foreach (var objDef in sceneDef.Objects)
            {
                try
                {
                    // A ref listed more than once in a scene is loaded only once. Every occurrence
                    // then shares the same template, and the last transform written wins.
                    var loadedObject = objRefs.GetOrAdd(objDef.Ref, () =>
                    {
                        var jsonObj = objDef.LoadRef<JsonObject>();
                        var template = templateConstructor.CreateObjectTemplate(jsonObj);
                        // The ref is stored against the template so a later save can find which
                        // file the template came from.
                        PipelineScene.TemplateRefs[template] = objDef.Ref;
                        return template;
                    });
                    objects.Add(loadedObject);

                    loadedObject.Scene = scene;
                    // Each array must hold at least the number of floats VectorHelper reads. A
                    // missing array in the JSON keeps its default: zeros, or ones for scale.
                    loadedObject.Position = VectorHelper.Vector3FromFloats(objDef.Position.ToList());
                    loadedObject.Rotation = VectorHelper.Vector3FromFloats(objDef.Rotation.ToList());
                    loadedObject.Scale = VectorHelper.Vector3FromFloats(objDef.Scale.ToList());
                }
                catch (System.Exception e)
                {
                    // A broken object is logged and skipped, so one bad file does not stop the
                    // rest of the scene from loading.
                    Logger.Error("Failed to load scene object", e, objDef);
                }
            }

            return scene;
        }
        finally
        {
            Directory.SetCurrentDirectory(current);
        }
    }
}
