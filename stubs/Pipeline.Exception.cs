// Stand-in for the game engine (Solteto.Pipeline.Exception): not the engine, only the members that
// the plug-in, the example and the tests call.
namespace Solteto.Pipeline.Exception;

/// <summary>
/// Content that can't be loaded or written.
/// </summary>
public class ContentException(string message) : System.Exception(message);
