/*
 * An empty BaseUI: initialization ends at once, and the per-frame update and release hooks do
 * nothing.
 */
using System.Collections;
using UnityEngine;

public class GamePlay_Manager : BaseUI
{
    // Use this for initialization
    private void Start()
    {

    }

    public override IEnumerator CustomInit()
    {
        yield break;
    }

    public override void CustomUpdate()
    {


    }

    public override void CustomRelease()
    {

    }
}
