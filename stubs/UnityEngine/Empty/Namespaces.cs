// Stand-in for outside namespaces that the game's files import and take nothing from.
namespace ObviLia
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ObviLia.Storage
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ObviLia.Network.API.ILProtocol
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SoldevoPackage
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Framework.Util
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Analytics
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Profiling
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Only the namespace exists here; Unity's holds the Assert class.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespacePlaceholder
    {
    }
}
