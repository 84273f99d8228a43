/*
 * Slides a top info bar in and out through one NguiAnim, as NguiAnimBase's Open and Close.
 */
using System.Collections;
using UnityEngine;

public class TopInfo : NguiAnimBase
{
    public NguiAnim topInfoAnim;
    public UILabel ScenenameLabel;

    public override void Open()
    {
        this.topInfoAnim.MoveIn();
    }

    public override IEnumerator Close()
    {
        this.topInfoAnim.MoveOut();
        // Waits one frame and does not wait for the slide-out.
        yield return true;
    }

    private void OnDestroy()
    {
        this.topInfoAnim = null;
        this.ScenenameLabel = null;
    }
}
