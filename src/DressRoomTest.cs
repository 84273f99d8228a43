/*
 * Slides one room animation in on open and out on close, deactivating the object after a
 * two-second wait for the animation.
 */
using UnityEngine;
using System.Collections;

public class DressRoomTest : NguiAnimBase
{
    public NguiAnim roomAnim;
    public UIButton closeButton;

    public override void Open()
    {
        gameObject.SetActive(true);

        roomAnim.MoveIn();
    }
    
    public override IEnumerator Close()
    {
        roomAnim.MoveOut();

        yield return new WaitForSeconds(2.0f);

        gameObject.SetActive(false);
    }
}
