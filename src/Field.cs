/*
 * Hosts story playback as a BaseUI. Start adds a PlayManager; after CustomInit's one-second wait,
 * the system UI camera is enabled and the Cinema_Manager menu and pen move in. IfReQuest clears
 * the choice bars and restarts the command-line check at the given index.
 */
using UnityEngine;
using System.Collections;
using ENUM_GROUP;


public class Field : BaseUI
{
    public PlayManager playManager = null;

    void Start()
    {
        //PlayManager có thể nói là vị trí và luồng kịch bản xử lý đơn vị .
        playManager = this.gameObject.AddComponent<PlayManager>();


        StartCoroutine(CustomInit());


    }

    public override IEnumerator CustomInit()
    {
        yield return new WaitForSeconds(1.0f);

        AManager.GetManager().systemUICamera.enabled = true;

        // Cinema_Manager.instance must have been set by its Awake by this point, or this line
        // throws.
        Cinema_Manager.instance.MenuState(true);
        Cinema_Manager.instance.penAnim.MoveIn();

        yield return null;
    }

    public override void CustomUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            AManager.GetManager().StartCoroutine("SwitchScene", SCENE_NAME.TITLE);
        }

    }

    public override void CustomRelease()
    {
        playManager.Release();
        playManager = null;
        Destroy(playManager);
    }

    public override void IfReQuest(int index)
    {
        Debug.Log(index);
        playManager.MODEL.ifBarlistClear();
        playManager.id = index;
        StartCoroutine(playManager.commandLineCheck(playManager.id++));
    }
}
