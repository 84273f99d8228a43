/*
 * Scrolling credits screen. Awake registers the static instance, hooks the close button and places
 * the message at y = -650. Start pushes CREDIT onto the scene stack when an AManager exists,
 * slides in, and keeps the close collider disabled for 0.4 s. It then starts roll, which scrolls
 * the text upward. Closing requests SubMenuPop, and Closed slides out and releases after 0.4 s.
 */
using UnityEngine;
using System.Collections;

public class Credit_Control : MonoBehaviour
{
    public static Credit_Control instance = null;
    UIButton closedButton;

    public Transform message;

    /// <summary>
    /// Scroll rate in local units per second, limited in the inspector to 10 to 60.
    /// </summary>
    [Range(10f, 60f)]
    public float speed;

    float offsetY = -650f;

    public NguiAnim anim
    {
        get;
        set;
    }

    void Awake()
    {
        instance = this;

        anim = transform.GetComponent<NguiAnim>();
        // Requires a child named "UI" that carries a UIButton.
        closedButton = transform.FindChild("UI").GetComponent<UIButton>();
        closedButton.onClick.Add(new EventDelegate(onClicked_Closed));

        message.localPosition = VVector3.GetVector3(0f, offsetY, 0f);
    }

    IEnumerator Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/Credit_Control");
        if (AManager.GetManager() != null)
        {
            AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.CREDIT);
        }

        anim.MoveIn();
        closedButton.GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(0.4f);
        closedButton.GetComponent<Collider>().enabled = true;

        StartCoroutine(roll());
    }




    IEnumerator roll()
    {
        // Scrolls from -650 until offsetY reaches 3240. At a speed of 30 this takes (3240 + 650) /
        // 30, about 130 seconds. The message then stays where it stopped.
        while (offsetY < 3240)
        {
            message.localPosition = VVector3.GetVector3(0f, offsetY += Time.deltaTime * speed, 0f);
            yield return new WaitForEndOfFrame();
        }

    }

    public IEnumerator Closed()
    {
        anim.MoveOut();
        yield return new WaitForSeconds(0.4f);
        Release();
    }

    void onClicked_Closed()
    {
        // The collider is disabled before popping, so a second click cannot request another pop.
        closedButton.GetComponent<Collider>().enabled = false;
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    private void Release()
    {
        instance = null;

        anim = null;
        closedButton = null;
        Destroy(this);
        Destroy(this.gameObject);
    }
}
