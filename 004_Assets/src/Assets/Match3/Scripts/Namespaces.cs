// Namespaces that the board's files import and take no type from.
namespace Assets.Match3.Scripts.Levels
{
    /// <summary>
    /// Each class in this file is internal, static and empty. It cannot be instantiated, adds no
    /// behaviour and cannot be seen from other assemblies.
    /// </summary>
    internal static class Namespace
    {
    }
}

namespace Assets.Match3.Scripts.Controllers
{
    internal static class Namespace
    {
    }
}

namespace Assets.Match3.Scripts.Core
{
    internal static class Namespace
    {
    }
}

namespace Assets.Match3.Scripts.ValueObjects
{
    internal static class Namespace
    {
    }
}

namespace Assets.Match3.Scripts.Bridge
{
    internal static class Namespace
    {
    }
}

namespace Assets.Match3.Scripts.DisplayStuff
{
    internal static class Namespace
    {
    }
}

namespace Assets.Match3.Scripts.LevelStuff
{
    internal static class Namespace
    {
    }
}

namespace Math3Bridge.Cells
{
    /// <summary>
    /// This declares a Math3Bridge namespace in this assembly, with the same empty class as the
    /// board's namespaces.
    /// </summary>
    internal static class Namespace
    {
    }
}
