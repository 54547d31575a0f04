/*
 * Reads and writes sprite sheets as JSON. Loading deserializes a record naming a texture and a
 * list of named regions, loads that texture, and builds a SpriteSheet whose regions are enabled
 * masks. Writing maps the sheet back into the same record shape.
 */
using Solteto.Graphics;
using Solteto.Graphics.Rendering;
using Solteto.Pipeline.Exception;
using Solteto.Pipeline.Json.Extra;

namespace Solteto.Pipeline.Json.Content;

public class SpriteSheetContentManager : IContentManager<SpriteSheet>
{
    public SpriteSheet Load(string path)
    {
        JsonSpriteSheet jsonSpriteSheet = Core.Exception.Exceptions.ThrowIfNull(JsonPipeline.Deserialize<JsonSpriteSheet>(path));

        SpriteSheet spriteSheet = new SpriteSheet(Pipeline.Load<TextureS>(jsonSpriteSheet.Texture))
        {
            Name = path,
            Path = path
        };

        foreach (var jsonSpriteSheetSprite in jsonSpriteSheet.Sprites)
        {
            var region = jsonSpriteSheetSprite.Region;

            // Each region is x, y, width, height; any other count aborts the whole load with a
            // ContentException, so one bad entry fails the entire sheet.
            if (region.Length != 4)
            {
                throw new ContentException("region must consist of 4 values");
            }

            var name = jsonSpriteSheetSprite.Name;

            spriteSheet.Regions.Add(new TextureMask(region[0], region[1], region[2], region[3]) { Name = name, Enabled = true });
        }

        return spriteSheet;
    }

    public void Write(string path, SpriteSheet value)
    {
        // Version is always written as 0, and Load does not read it back.
        JsonSpriteSheet jsonSpriteSheet = new()
        {
            Version = 0,
            Texture = value.Texture.Path,
            Sprites = value.Regions.Select(SerializeRegion).ToList()
        };

        JsonPipeline.Serialize(path, jsonSpriteSheet);
    }

    private static JsonSpriteSheet.Sprite SerializeRegion(TextureMask mask)
    {
        return new JsonSpriteSheet.Sprite { Name = mask.Name, Region = [ mask.X, mask.Y, mask.Width, mask.Height ] };
    }
}
