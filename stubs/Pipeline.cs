// Stand-in for the game engine (Solteto.Pipeline): not the engine, only the members that the
// plug-in, the example and the tests call.
using System.Runtime.CompilerServices;
using Solteto.Backend.Reflections;
using Solteto.Core;
using Solteto.Pipeline.Util;

namespace Solteto.Pipeline;

/// <summary>
/// Loads a game project, rebuilds templates from live objects and saves the running game.
/// </summary>
public interface IPipeline
{
    IPipelineResult Load(string gameDataPath);

    T Update<T>(object? value, T template) where T : CreatorTemplate;

    string Save(GameSaveOptions gameSaveOptions);
}

public interface IPipelineResult
{
    Dictionary<object, Attributes> Attributes { get; }

    IReadOnlyList<PipelineScene> Scenes { get; }

    SerializableGameSettings Settings { get; }
}

public interface IContentLoader<T>
{
    T Load(string path);
}

public interface IContentWriter<T>
{
    void Write(string path, T value);
}

public interface IContentManager<T> : IContentLoader<T>, IContentWriter<T>;

/// <summary>
/// Loads content through the plug-in class that implements <see cref="IContentLoader{T}"/>, and
/// remembers where each value came from.
/// </summary>
public static class Pipeline
{
    private static readonly ConditionalWeakTable<object, string> Paths = new();

    private static string? loadingFolder;

    /// <summary>
    /// Loads the content at <paramref name="path"/>. A relative path is resolved against the folder
    /// of the content being loaded, if any, else against the working directory.
    /// </summary>
    public static T Load<T>(string path)
    {
        var loaderType = Classes.FindAllInheriting<IContentLoader<T>>().First();
        var outerFolder = loadingFolder;
        var fullPath = System.IO.Path.GetFullPath(path, outerFolder ?? Directory.GetCurrentDirectory());
        loadingFolder = System.IO.Path.GetDirectoryName(fullPath);
        try
        {
            var value = ((IContentLoader<T>)Constructors.Construct(loaderType)!).Load(fullPath);
            Paths.AddOrUpdate(value!, fullPath);
            return value;
        }
        finally
        {
            loadingFolder = outerFolder;
        }
    }

    /// <summary>
    /// The path a value was loaded from; a new file name for a value that was never loaded.
    /// </summary>
    public static string PathOf(object value) =>
        Paths.GetValue(value, v => System.IO.Path.Join(System.IO.Path.GetTempPath(), $"{Guid.NewGuid():N}.{v.GetType().Name}"));

    /// <summary>
    /// Lets <paramref name="write"/> write a temporary file beside <paramref name="path"/>, then
    /// moves it over <paramref name="path"/>.
    /// </summary>
    public static void SafeSave(string path, Action<string> write, bool createDirectory)
    {
        if (createDirectory)
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path))!);
        var temporary = path + ".tmp";
        write(temporary);
        File.Move(temporary, path, true);
    }
}

public class GameSaveOptions
{
    public required string FileDirectory { get; init; }

    public required string ProjectName { get; init; }

    public string? ScenesDirectory { get; init; }

    public SerializableGameSettings GameSettings { get; init; } = new();
}

/// <summary>
/// A template that the engine creates live objects from.
/// </summary>
public abstract class CreatorTemplate
{
    public Guid UUID { get; set; } = Guid.NewGuid();

    public T As<T>() where T : CreatorTemplate => (T)this;
}
