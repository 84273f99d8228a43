/*
 * Opens by activating the object and moving two animations in; closing moves both out and
 * deactivates the object after 0.6 seconds.
 */
using UnityEngine;
using System.Collections;

public class MiniGameMenu : NguiAnimBase
{
    public NguiAnim guitarAnim;
    public NguiAnim matchAnim;

    public override void Open()
    {
        gameObject.SetActive(true);
        guitarAnim.MoveIn();
        matchAnim.MoveIn();
    }

    public override IEnumerator Close()
    {
        guitarAnim.MoveOut();
        matchAnim.MoveOut();

        yield return new WaitForSeconds(0.6f);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only drops the animation references; the object itself is not touched.
    /// </summary>
    public void Release()
    {
        guitarAnim = null;
        matchAnim = null;
    }
}
