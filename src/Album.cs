/*
 * Slides two background animations in when opened and out when closed, keeping the object inactive
 * while the panel is hidden.
 */
using UnityEngine;
using System.Collections;

public class Album : NguiAnimBase
{
    public NguiAnim leftBgAnim;
    public NguiAnim rightBgAnim;
    public UIButton closeButton;

    void Awake()
    {
        Close_Album();

        gameObject.SetActive(false);
    }

    public void Close_Album()
    {
        leftBgAnim.MoveOut();
        rightBgAnim.MoveOut();
    }

    public override void Open()
    {
        gameObject.SetActive(true);

        leftBgAnim.MoveIn();
        rightBgAnim.MoveIn();
    }
    
    public override IEnumerator Close()
    {
        leftBgAnim.MoveOut();
        rightBgAnim.MoveOut();

        // The object stays active for one second so both MoveOut animations can play before it is
        // hidden.
        yield return new WaitForSeconds(1.0f);

        gameObject.SetActive(false);
    }
}
