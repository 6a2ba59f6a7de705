// Stand-in for the Unity UI Extensions examples namespace, which the game imports and takes nothing from.
namespace UnityEngine.UI.Extensions.Examples
{
    internal static class NamespacePlaceholder
    {
    }
}
