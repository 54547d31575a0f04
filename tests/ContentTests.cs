/*
 * Checks that the JSON plug-in's content writers and loaders round-trip animations and sprite
 * sheets, that malformed files raise ContentException, and that a missing texture gives the blank
 * texture with a logged warning. Loading goes through Pipeline.Load, which picks the loader by
 * reflection, and writing goes through Writer, which finds the writer the same way. Sample art is
 * read from Sample/Art beside the test binaries, and written files go to a temporary folder.
 */
using Solteto.Backend.Reflections;
using Solteto.Graphics;
using Solteto.Graphics.Animate;
using Solteto.Graphics.Rendering;
using Solteto.Pipeline.Exception;
using Xunit;

namespace Solteto.Pipeline.Json.Tests;

public class ContentTests
{
    private static readonly string Art = Path.Join(AppContext.BaseDirectory, "Sample", "Art");

    /// <summary>
    /// xUnit makes a new instance for each test, so every test writes into its own temporary
    /// folder.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public ContentTests() => LoadTests.StartPipeline();

    /// <summary>
    /// The plug-in's writer of <typeparamref name="T"/>, found and made by reflection as the engine does.
    /// </summary>
    internal static IContentWriter<T> Writer<T>()
    {
        LoadTests.StartPipeline();
        // Single throws when no writer of T, or more than one, is loaded.
        return (IContentWriter<T>)Constructors.Construct(Classes.FindAllInheriting<IContentWriter<T>>().Single())!;
    }

    [Fact]
    public void WritesAnimationsThatLoadBack()
    {
        var texture = Pipeline.Load<TextureS>(Path.Join(Art, "hero.png"));
        var sheet = Pipeline.Load<SpriteSheet>(Path.Join(Art, "hero.sheet.json"));
        var animation = new Animation2D("jump") { Repeat = true };
        // Covers both sprite kinds, a plain sprite over the texture and cell 1 of a sheet, so the
        // round trip has to keep the CellSprite type, its sheet and its selection.
        animation.KeyFrames.AddRange([new KeyFrame2D(Sprite.Of(texture), 0.1f), new KeyFrame2D(new CellSprite(sheet, 1), 0.2f)]);
        var path = Path.Join(this.folder, "jump.json");

        Writer<Animation2D>().Write(path, animation);
        var loaded = Pipeline.Load<Animation2D>(path);

        Assert.Equal(("jump", true), (loaded.Name, loaded.Repeat));
        Assert.Equal((texture.Path, 0.1f), (loaded.KeyFrames[0].Sprite.Path, loaded.KeyFrames[0].Duration));
        var cell = Assert.IsType<CellSprite>(loaded.KeyFrames[1].Sprite);
        Assert.Equal((sheet.Path, 1, 0.2f), (cell.SpriteSheet.Path, cell.Selection, loaded.KeyFrames[1].Duration));

        // A shorter animation written over a longer file replaces it whole.
        animation.KeyFrames.RemoveAt(1);
        Writer<Animation2D>().Write(path, animation);
        Assert.Single(Pipeline.Load<Animation2D>(path).KeyFrames);

        // Hand-written JSON that the loader must refuse with ContentException.
        File.WriteAllText(path, """{ "name": "jump", "keyframes": [ { "path": "hero.png", "sprite_type": "strip" } ] }""");
        Assert.Throws<ContentException>(() => Pipeline.Load<Animation2D>(path));
    }

    [Fact]
    public void WritesSpriteSheetsThatLoadBack()
    {
        var sheet = new SpriteSheet(Pipeline.Load<TextureS>(Path.Join(Art, "hero.png")));
        sheet.Regions.AddRange([new TextureMask(0, 0, 8, 8) { Name = "a" }, new TextureMask(8, 0, 8, 4) { Name = "b" }]);
        var path = Path.Join(this.folder, "sheet.json");

        Writer<SpriteSheet>().Write(path, sheet);
        var loaded = Pipeline.Load<SpriteSheet>(path);

        // The loaded sheet's Path is the file it was loaded from, not the original sheet's empty
        // path.
        Assert.Equal((path, sheet.Texture.Path), (loaded.Path, loaded.Texture.Path));
        // Regions must come back in order, each with its name and its x, y, width and height.
        Assert.Equal([("a", 0f, 0f, 8f, 8f), ("b", 8f, 0f, 8f, 4f)], loaded.Regions.Select(r => (r.Name, r.X, r.Y, r.Width, r.Height)));

        // This region has three numbers where a mask needs four, so loading must fail.
        File.WriteAllText(path, """{ "texture": "hero.png", "sprites": [ { "name": "a", "region": [0, 0, 8] } ] }""");
        Assert.Throws<ContentException>(() => Pipeline.Load<SpriteSheet>(path));
    }

    [Fact]
    public void LoadsTexturesAndSpritesOrTheBlankTexture()
    {
        var path = Path.Join(Art, "hero.png");
        Assert.Equal(path, Pipeline.Load<TextureS>(path).Path);
        Assert.Equal(path, Pipeline.Load<Sprite>(path).Path);

        var log = new StringWriter();
        var error = Console.Error;
        // The logger writes to standard error, so it is captured here and restored in finally even
        // when the assertion fails.
        Console.SetError(log);
        try
        {
            // A missing file yields the shared BlankTexture instance instead of an exception.
            Assert.Same(Graphics.Graphics.BlankTexture, Pipeline.Load<TextureS>(Path.Join(this.folder, "missing.png")));
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Contains("missing.png", log.ToString());
    }
}
