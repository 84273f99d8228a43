// Stand-in for the Unity engine: the namespace UnityEngine.SceneManagement, which src/ only imports.
// Scene loading itself is Application.LoadLevel / LoadLevelAsync (see EngineLoop).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
