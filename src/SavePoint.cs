using System.Collections.Generic;
using ENUM_GROUP;

/// <summary>
/// One entry of GameManager.SceneStack: a scene and the submenus open in it, newest on top.
/// </summary>
public class SavePoint
{
    public SCENE_NAME scenename;

    /// <summary>
    /// The open submenus, a stack despite the name: the back key pops the newest first.
    /// </summary>
    public Stack<SUBMENU> queuePanel = new Stack<SUBMENU>();

    public SavePoint(SCENE_NAME scene)
    {
        scenename = scene;
    }

    public void Push(SUBMENU menu)
    {
        queuePanel.Push(menu);
    }

    /// <summary>
    /// Removes the newest submenu; does nothing when none is open.
    /// </summary>
    public void Pop()
    {
        if (queuePanel.Count > 0)
            queuePanel.Pop();
    }

    public bool isStackCheck(SUBMENU menu)
    {
        return queuePanel.Contains(menu);
    }

    public bool isCheck(SCENE_NAME scene)
    {
        return scenename == scene;
    }
}
