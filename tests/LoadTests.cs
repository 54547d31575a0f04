/*
 * Checks that the JSON pipeline plug-in reads the sample project into scene, object and component
 * templates. StartPipeline builds the plug-in the way the engine finds it, through a reflection
 * scan. CopySample gives a test its own writable copy of the sample, so files can be deleted or
 * corrupted without touching the shared one. Fields and Entries flatten a component template so
 * that assertions can compare plain collections. Parallel runs are disabled for the whole assembly
 * because the save tests replace the engine's global scene list.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using SampleGame;
using Solteto.Backend.Reflections;
using Solteto.Core;
using Solteto.Graphics;
using Solteto.Graphics.Animate;
using Solteto.Pipeline;
using Solteto.Pipeline.Template;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solteto.Pipeline.Json.Tests;

public class LoadTests
{
    /// <summary>
    /// Starts the plug-in's pipeline as the engine does, with the game's assembly loaded: found and
    /// made by reflection.
    /// </summary>
    internal static IPipeline StartPipeline()
    {
        // Both assemblies are loaded before the scan so that their types are visible to it. Single
        // throws if the scan finds no IPipeline implementation or finds more than one.
        Assembly.Load("Solteto.Pipeline.Json.Example");
        Assembly.Load("Solteto.Pipeline.Json");
        return (IPipeline)Constructors.Construct(Classes.FindAllInheriting<IPipeline>().Single())!;
    }

    /// <summary>
    /// A copy of the sample project in a new folder, and the path of its project file.
    /// </summary>
    internal static string CopySample()
    {
        // Each call makes a fresh temporary folder, so copies never collide between tests.
        var folder = Directory.CreateTempSubdirectory().FullName;
        var sample = Path.Join(AppContext.BaseDirectory, "Sample");
        foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
        {
            var target = Path.Join(folder, Path.GetRelativePath(sample, file));
            // GetFiles with AllDirectories also returns files inside subfolders, and File.Copy
            // does not create missing folders, so each target folder is made first.
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        // The copy keeps the sample's layout, so the project file sits at its root, just as in the
        // shared sample.
        return Path.Join(folder, "Game.lyjson");
    }

    [Fact]
    public void LoadsTheProjectIntoTemplates()
    {
        var project = Path.Join(AppContext.BaseDirectory, "Sample", "Game.lyjson");
        var result = StartPipeline().Load(project);

        var scene = Assert.Single(result.Scenes);
        Assert.Equal("Main", scene.Name);
        Assert.NotNull(result.Settings);
        Assert.Equal(["Hero", "Chest"], scene.Objects.Select(o => o.Name));
        var hero = scene.Objects[0];
        Assert.Equal((new Vector3(1, 2, 0), new Vector3(0, 0, 0.5f), new Vector3(2, 2, 1)), (hero.Position, hero.Rotation, hero.Scale));
        Assert.Equal([typeof(Stats), typeof(Look), typeof(Inventory)], hero.Components.Select(c => c.ComponentType));

        var stats = Fields(hero.Components[0]);
        Assert.Equal("Hero stats", hero.Components[0].Name);
        // Stats fields are checked through their raw JSON nodes, while the Look fields below are
        // checked as values the pipeline has already built.
        Assert.Equal(100, stats["Health"].Node!.GetValue<int>());
        Assert.Equal("Knight", stats["Title"].Node!.GetValue<string>());
        Assert.Equal("Left", stats["Facing"].Node!.GetValue<string>());

        var look = Fields(hero.Components[1]);
        Assert.Equal(Color.Red, look["Tint"].Value);
        Assert.Equal(new Size(32, 48), look["Size"].Value);
        Assert.Equal(new Vector3(0, 1.5f, 0), look["Offset"].Value);
        Assert.EndsWith("hero.png", Assert.IsType<Sprite>(look["Portrait"].Value).Path);
        var icon = Assert.IsType<CellSprite>(look["Icon"].Value);
        // The cell sprite selects index 1 of a sheet that has two regions.
        Assert.Equal((1, 2), (icon.Selection, icon.SpriteSheet.Regions.Count));
        var walk = Assert.IsType<Animation2D>(look["Walk"].Value);
        Assert.Equal(("walk", true, 2), (walk.Name, walk.Repeat, walk.KeyFrames.Count));

        // Inventory contents come from the component's initializer entries, not from field
        // templates.
        Assert.Equal(["sword", "shield"], Entries(hero.Components[2]));
        var pouch = Assert.Single(hero.Children);
        Assert.Equal("Pouch", pouch.Name);
        Assert.Equal(["coin"], Entries(Assert.Single(pouch.Components)));

        // A project given by a relative path loads the same.
        var relative = StartPipeline().Load(Path.GetRelativePath(Directory.GetCurrentDirectory(), project));
        Assert.Equal(["Hero", "Chest"], Assert.Single(relative.Scenes).Objects.Select(o => o.Name));
    }

    [Fact]
    public void SkipsMissingAndBrokenObjectsAndStaleFields()
    {
        // This test works on a private copy because it deletes Chest.gameobj and writes new files.
        var project = CopySample();
        var content = Path.Join(Path.GetDirectoryName(project), "Scenes", "Main");
        File.Delete(Path.Join(content, "Chest.gameobj"));
        File.WriteAllText(Path.Join(content, "Broken.gameobj"), "{ \"name\": ");
        var scenePath = Path.Join(content, "..", "Main.scene");
        // The Replace splices in an extra reference, so the scene now lists Broken.gameobj and
        // then Chest.gameobj. The first is truncated JSON and the second no longer exists.
        File.WriteAllText(scenePath, File.ReadAllText(scenePath).Replace("Chest.gameobj", "Broken.gameobj\" }, { \"ref\": \"Chest.gameobj"));
        var heroPath = Path.Join(content, "Hero.gameobj");
        // An Armor field is inserted before Health in the hero's Stats data.
        File.WriteAllText(heroPath, File.ReadAllText(heroPath).Replace("\"Health\"", "\"Armor\": { \"type\": \"INT32\", \"value\": 1 }, \"Health\""));

        var scene = Assert.Single(StartPipeline().Load(project).Scenes);

        // Both the broken object and the missing object are skipped without failing the load, so
        // only Hero remains.
        var hero = Assert.Single(scene.Objects);
        // The inserted Armor entry is dropped, and the remaining fields keep their order.
        Assert.Equal(["Health", "Title", "Facing"], Fields(hero.Components[0]).Keys);
    }

    /// <summary>
    /// Keyed by member name; ToDictionary throws if two field templates share a name.
    /// </summary>
    internal static Dictionary<string, PipelineContent> Fields(ComponentTemplate template) =>
        template.FieldTemplates.ToDictionary(f => f.Member.Name, f => f.Content);

    /// <summary>
    /// Expects an initializer to be present and reads every entry value as a string.
    /// </summary>
    internal static IEnumerable<string?> Entries(ComponentTemplate template) =>
        template.Initializer!.Entries.Select(e => e.Value.Node!.GetValue<string>());
}
