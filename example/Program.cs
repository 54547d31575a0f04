// Does the engine's part of starting the plug-in: loads its assembly, finds its IPipeline by
// reflection, and loads a game project with it; on save, starts the game from the project and saves
// its live scenes.
using System.Reflection;
using Solteto.Backend.Reflections;
using Solteto.Core;
using Solteto.Graphics;
using Solteto.Graphics.Animate;
using Solteto.Pipeline;
using Solteto.Pipeline.Template;

// Accepts "load" with one project path or "save" with a project path and an output folder; any
// other shape exits with code 2, kept apart from code 1 for a missing project file.
if (args is not (["load", _] or ["save", _, _]))
{
    Console.Error.WriteLine("usage: load <project.lyjson> | save <project.lyjson> <out-folder>");
    return 2;
}

var projectPath = Path.GetFullPath(args[1]);
if (!File.Exists(projectPath))
{
    Console.Error.WriteLine($"No project file at {projectPath}");
    return 1;
}

// The plug-in assembly is loaded by name first because FindAllInheriting scans only assemblies
// already loaded; Single then throws unless exactly one IPipeline class is found.
Assembly.Load("Solteto.Pipeline.Json");
var pipeline = (IPipeline)Constructors.Construct(Classes.FindAllInheriting<IPipeline>().Single())!;

var result = pipeline.Load(projectPath);
if (args[0] == "save")
{
    // Save works on the engine's live scenes rather than on templates, so each loaded scene is
    // rebuilt here by creating every object template and registering the scene in Engine.Scenes.
    foreach (var pipelineScene in result.Scenes)
    {
        var scene = new Scene(pipelineScene.Name);
        scene.GameObjects.AddRange(pipelineScene.Objects.Select(o => o.Create()));
        Engine.Scenes.All.Add(scene);
    }
    // The first scene becomes the current one; with no scenes in the project it stays null.
    Engine.Scenes.Current = Engine.Scenes.All.FirstOrDefault();
    Console.WriteLine(pipeline.Save(new GameSaveOptions
    {
        FileDirectory = Path.GetFullPath(args[2]),
        ProjectName = Path.GetFileNameWithoutExtension(projectPath),
        GameSettings = result.Settings
    }));
    return 0;
}

// Load mode only prints the templates and creates no live objects.
foreach (var scene in result.Scenes)
{
    Console.WriteLine($"Scene {scene.Name}");
    foreach (var template in scene.Objects)
        PrintObject(template, "  ");
}
return 0;

// Prints an object, then its components with their field templates and initializer entries, then
// recurses into children with the indent two spaces deeper per level.
static void PrintObject(GameObjectTemplate template, string indent)
{
    Console.WriteLine($"{indent}Object {template.Name} position {template.Position} rotation {template.Rotation} scale {template.Scale}");
    foreach (var component in template.Components)
    {
        Console.WriteLine($"{indent}  Component {component.ComponentType.FullName} \"{component.Name}\"");
        foreach (var field in component.FieldTemplates)
            Console.WriteLine($"{indent}    {field.Member.Name} = {Describe(field.Content)}");
        // Components without an initializer have a null Initializer, which the empty fallback
        // turns into no lines.
        foreach (var (key, content) in component.Initializer?.Entries ?? [])
            Console.WriteLine($"{indent}    initializer {key} = {Describe(content)}");
    }
    foreach (var child in template.Children)
        PrintObject(child, indent + "  ");
}

// A null Value means JSON content not yet read into a type, so the raw JSON is shown, or "null"
// when the node is null too. The CellSprite arm comes before Sprite because CellSprite derives
// from Sprite. Key frame sprites are wrapped as static content so the same arms describe them.
static string Describe(PipelineContent content) => content.Value switch
{
    null => content.Node?.ToJsonString() ?? "null",
    CellSprite cell => $"cell {cell.Selection} of sprite sheet {cell.SpriteSheet.Path} ({cell.SpriteSheet.Regions.Count} regions over {cell.SpriteSheet.Texture.Path})",
    Sprite sprite => $"sprite {sprite.Path}",
    Animation2D animation => $"animation {animation.Name} repeat {animation.Repeat}: "
                             + string.Join(", ", animation.KeyFrames.Select(k => $"{Describe(PipelineContent.Static(k.Sprite))} for {k.Duration}s")),
    var value => value.ToString()!
};
