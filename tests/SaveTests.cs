/*
 * Checks the save side of the JSON pipeline. Live scenes are written to files and loaded back
 * through the same pipeline, templates are rebuilt from live objects with Update, and a single
 * game object is written to its own file. The final test checks the rules that decide which
 * components and members are serialized. The nested component and object types each exist to
 * trigger one of those rules. The tests reuse the helpers and sample project from LoadTests.
 */
using Microsoft.Xna.Framework;
using SampleGame;
using Solteto.Core;
using Solteto.Core.Object;
using Solteto.Graphics;
using Solteto.Graphics.Animate;
using Solteto.Pipeline.Json.Types;
using Solteto.Pipeline.Serialization;
using Solteto.Pipeline.Template;
using Solteto.Pipeline.Util;
using Xunit;
using static Solteto.Pipeline.Json.Tests.LoadTests;

namespace Solteto.Pipeline.Json.Tests;

public class SaveTests
{
    /// <summary>
    /// Covers four cases: a texture reference, a sprite left at Sprite.Empty (expected to be
    /// omitted), a null sprite (expected to be kept and read back as null), and a string passed
    /// through a custom serializer.
    /// </summary>
    [Serialized]
    public class Gear : Component
    {
        public TextureS? Texture;
        public Sprite? Empty = Sprite.Empty;
        public Sprite? Missing;
        [Serialized(CustomSerializer = typeof(NoteSerializer))] public string? Note;
    }

    /// <summary>
    /// Its list and dictionary are saved as initializer entries rather than as fields, as the
    /// assertion on the loaded chest shows.
    /// </summary>
    [Serialized]
    public class Satchel : Component
    {
        public List<int> Counts = [];
        public Dictionary<string, int> Prices = new();

        public override void InitializeFromPipeline(PipelineInitializer initializer)
        {
        }
    }

    /// <summary>
    /// Serialize writes the raw value as text. Deserialize reads the file at the given path, and
    /// the saved field node holds that path.
    /// </summary>
    public class NoteSerializer : ICustomSerializer
    {
        public void Serialize(object? value, StreamWriter writer) => writer.Write(value);

        public object? Deserialize(string path) => File.ReadAllText(path);
    }

    /// <summary>
    /// Expected to be left out of the saved components entirely.
    /// </summary>
    [Serialized(Flags = SerializedFlags.DoNotSerialize)]
    public class Hidden : Component;

    /// <summary>
    /// IncludeSuperClass adds the inherited Stats fields after Boss's own Rage field, followed by
    /// Name and Flags.
    /// </summary>
    [Serialized(Flags = SerializedFlags.IncludeSuperClass)]
    public class Boss : Stats
    {
        public int Rage;
    }

    /// <summary>
    /// With PreferFields, only Total and the private field marked [Serialized] are written. The
    /// readonly Fixed and the unmarked private hidden are skipped.
    /// </summary>
    [Serialized(Flags = SerializedFlags.PreferFields)]
    public class Ledger : Component
    {
        public int Total;
        public readonly int Fixed = 1;
        private int hidden = 2;
        [Serialized] private int kept = 3;

        public override void InitializeFromPipeline(PipelineInitializer initializer) => this.Total = this.hidden + this.kept;
    }

    /// <summary>
    /// A GameObject subclass, used to check that an object's own fields such as Weight are written
    /// alongside its components.
    /// </summary>
    [Serialized]
    public class Crate : GameObject
    {
        public int Weight;
    }

    [Fact]
    public void SavesTheLiveGameSoItLoadsBack()
    {
        var pipeline = StartPipeline();
        var sample = pipeline.Load(Path.Join(AppContext.BaseDirectory, "Sample", "Game.lyjson")).Scenes[0];
        var main = new Scene("Main");
        // Live objects are created from the loaded templates, so the save starts from real
        // instances.
        main.GameObjects.AddRange(sample.Objects.Select(o => o.Create()));
        var texture = Pipeline.Load<TextureS>(Path.Join(AppContext.BaseDirectory, "Sample", "Art", "hero.png"));
        main.GameObjects[1].Components.Add(new Gear { Texture = texture, Note = "hello" });
        main.GameObjects[1].Components.Add(new Satchel { Counts = [1, 2], Prices = new() { ["apple"] = 3 } });
        var second = new Scene("Second Scene");
        second.GameObjects.Add(new GameObject { Name = "Lamp" });
        // Engine.Scenes is global state, so it is cleared before this test's two scenes are added.
        Engine.Scenes.All.Clear();
        Engine.Scenes.All.AddRange([main, second]);
        // Making the second scene current is what marks it as primary in the saved files.
        Engine.Scenes.Current = second;
        var folder = Path.Join("saved", Guid.NewGuid().ToString("N")); // relative to the working directory

        var saved = pipeline.Save(new GameSaveOptions { FileDirectory = folder, ProjectName = "Saved" });

        // The saved file name drops the space from "Second Scene".
        Assert.True(JsonPipeline.Deserialize<JsonScene>(Path.Join(folder, "Scenes", "SecondScene.scene"))!.IsPrimary);
        Assert.False(JsonPipeline.Deserialize<JsonScene>(Path.Join(folder, "Scenes", "Main.scene"))!.IsPrimary);
        // Save returns the path of the new project, which loads like the sample. Scene order is
        // kept.
        var scenes = pipeline.Load(saved).Scenes;
        Assert.Equal(["Main", "Second Scene"], scenes.Select(s => s.Name));
        Assert.Equal(["Hero", "Chest"], scenes[0].Objects.Select(o => o.Name));
        var hero = scenes[0].Objects[0];
        Assert.Equal((new Vector3(1, 2, 0), new Vector3(2, 2, 1)), (hero.Position, hero.Scale));
        var stats = Fields(hero.Components[0]);
        Assert.Equal((100, "Knight", "Left"), (stats["Health"].Node!.GetValue<int>(), stats["Title"].Node!.GetValue<string>(), stats["Facing"].Node!.GetValue<string>()));
        var look = Fields(hero.Components[1]);
        Assert.Equal([Color.Red, new Size(32, 48), new Vector3(0, 1.5f, 0)], new[] { look["Tint"].Value, look["Size"].Value, look["Offset"].Value });
        Assert.Equal(texture.Path, Assert.IsType<Sprite>(look["Portrait"].Value).Path);
        Assert.Equal(1, Assert.IsType<CellSprite>(look["Icon"].Value).Selection);
        Assert.Equal(2, Assert.IsType<Animation2D>(look["Walk"].Value).KeyFrames.Count);
        Assert.Equal(["sword", "shield"], Entries(hero.Components[2]));
        Assert.Equal(["coin"], Entries(Assert.Single(Assert.Single(hero.Children).Components)));

        var chest = scenes[0].Objects[1];
        var gear = Fields(chest.Components[1]);
        Assert.Equal(texture.Path, Assert.IsType<TextureS>(gear["Texture"].Value).Path);
        // The Sprite.Empty field is not written, but the null one is, and it reads back as null.
        Assert.False(gear.ContainsKey("Empty"));
        Assert.Null(gear["Missing"].Read<Sprite>());
        Assert.Equal("hello", File.ReadAllText(gear["Note"].Node!.GetValue<string>()));
        var satchel = chest.Components[2].Initializer!.Entries;
        // The list and the dictionary are flattened into keyed entries, one per element: Counts
        // twice, then Prices once.
        Assert.Equal([("Counts", 1), ("Counts", 2), ("Prices", 3)], satchel.Select(e => (e.Key, e.Value.Read<int>())));
        Assert.Equal("Lamp", Assert.Single(scenes[1].Objects).Name);
    }

    [Fact]
    public void UpdateRebuildsTemplatesFromLiveObjects()
    {
        var pipeline = StartPipeline();
        var template = pipeline.Load(Path.Join(AppContext.BaseDirectory, "Sample", "Game.lyjson")).Scenes[0].Objects[1];
        var chest = template.Create();
        var stats = (Stats)chest.Components[0];
        stats.Health = 5;
        chest.Name = "Open chest";

        // Update builds new templates that keep the old template's UUID but take the live object's
        // current values, such as Health 5 and the new name.
        var component = pipeline.Update(stats, template.Components[0]);
        var gameObject = pipeline.Update(chest, template);

        Assert.Equal(template.Components[0].UUID, component.UUID);
        Assert.Equal(5, Fields(component)["Health"].Read<int>());
        Assert.Equal((template.UUID, "Open chest"), (gameObject.UUID, gameObject.Name));
        Assert.Equal(5, Fields(gameObject.Components[0])["Health"].Read<int>());
        // A value that is neither a game object nor a component is rejected with
        // ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => pipeline.Update("chest", template));
    }

    [Fact]
    public void WritesOneGameObjectToItsFile()
    {
        var crate = new Crate { Name = "Crate", Weight = 7 };
        crate.Components.Add(new Stats { Name = "Crate stats", Health = 3 });
        crate.AddChild(new GameObject { Name = "Lid" });
        var path = Path.Join(Directory.CreateTempSubdirectory().FullName, "Crate.gameobj");

        ContentTests.Writer<GameObject>().Write(path, crate);

        var written = JsonPipeline.Deserialize<Types.JsonObject>(path)!;
        Assert.Equal(7, written.Fields["Weight"].Get<int>());
        // The written file is turned straight back into a template, without loading a project.
        var template = new TemplateConstructor(new SharedPipelineContext()).CreateObjectTemplate(written);
        Assert.Equal("Crate", template.Name);
        Assert.Equal(3, Fields(Assert.Single(template.Components))["Health"].Read<int>());
        Assert.Equal("Lid", Assert.Single(template.Children).Name);
    }

    [Fact]
    public void AppliesTheSerializationRules()
    {
        // Five components reduce to three: one of the two Stats instances is dropped, and so is
        // Hidden.
        var room = new GameObject { Name = "Room" };
        room.Components.AddRange([
            new Stats { Flags = ComponentFlags.NoInheritSerialization },
            new Stats { Flags = ComponentFlags.NoInheritSerialization | ComponentFlags.IsBaseComponent },
            new Hidden(), new Boss(), new Ledger()
        ]);

        var json = Serialization.GameObjectSerializer.ConvertToJsonObject(room);

        Assert.Equal([typeof(Stats).FullName, typeof(Boss).FullName, typeof(Ledger).FullName], json.Components.Select(c => c.Class));
        Assert.Equal(["Rage", "Health", "Title", "Facing", "Name", "Flags"], json.Components[1].Fields.Keys);
        // Ledger's saved entry has no initializer, even though it overrides
        // InitializeFromPipeline.
        Assert.Null(json.Components[2].Initializer);
        Assert.Equal(["Total", "kept"], json.Components[2].Fields.Keys);
    }
}
