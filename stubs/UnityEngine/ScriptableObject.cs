// Stand-in for UnityEngine.ScriptableObject: a data asset that lives outside any scene.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
