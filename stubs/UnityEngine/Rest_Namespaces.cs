// Stand-in for the Unity engine: namespaces the game only imports (`using`), with nothing used
// from them. (UnityEngine.Networking is declared in Rest_WWW.cs; UnityEngine.SceneManagement
// belongs to the engine core's files.)
namespace UnityEngine.UI
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.EventSystems
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}
