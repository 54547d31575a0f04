// Stand-in for the game engine (Solteto.Discovery.Annotations): not the engine, only the members
// that the plug-in, the example and the tests call.
namespace Solteto.Discovery.Annotations;

/// <summary>
/// Marks a class whose static state the engine loads at start.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class LoadStaticAttribute : Attribute;
