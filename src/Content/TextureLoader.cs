/*
 * Loads a texture from a file through the engine's graphics device, tagged TEXTURE2D for pipeline
 * values.
 */
using Solteto.Core;
using Solteto.Pipeline.Json.Serialization;
using Solteto.Pipeline.Json.Types;
using Solteto.Graphics;
using Solteto.Logging;

namespace Solteto.Pipeline.Json.Content;

internal class TextureLoader : IPipelineValueConverter<TextureS>, IContentLoader<TextureS>
{
    private static readonly Logger Logger = LoggerFactory.GetLogger();

    public string PipelineContentName => "TEXTURE2D";

    public TextureS Load(string path)
    {
        try
        {
            return TextureS.FromFile(Engine.Graphics, path);
        }
        catch (System.Exception e)
        {
            // The failure is logged and the shared blank texture is returned instead of
            // propagating the exception.
            Logger.Error("Failed to load texture from path \"{}\"", e, path);

            return Graphics.Graphics.BlankTexture;
        }
    }
}
