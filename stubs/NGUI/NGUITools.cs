// Stand-in for NGUI (Tasharen NGUI 3.x): NGUITools, the helpers the game calls.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A new empty GameObject under parent (parent's layer, identity local transform).</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    /// <summary>
    /// A copy of prefab (Object.Instantiate, so named "name(Clone)") under parent, with parent's
    /// layer and an identity local transform.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        Attach(go, parent);
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}
