// Stands in for the Unity engine (UnityEngine.UI): LevelSelect imports the namespace but uses none of
// its types, so it only has to exist.
namespace UnityEngine.UI
{
    internal static class Namespace { }
}
