// Stand-in for the game engine (Solteto.Backend.Util): not the engine, only the members that the
// plug-in, the example and the tests call.
using System.Reflection;

namespace Solteto.Backend.Util;

public static class DataMembers
{
    /// <summary>
    /// The instance field or property of that name, of any visibility, base classes too.
    /// </summary>
    public static MemberInfo? Find(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var current = type; current != null; current = current.BaseType)
        {
            var member = (MemberInfo?)current.GetField(name, flags) ?? current.GetProperty(name, flags);
            if (member != null)
                return member;
        }
        return null;
    }
}
