/*
 * Drives a dialog panel that shows a speaker name and a message. Awake hides the panel and the
 * next indicator. setContent runs as a coroutine that shows the panel, fades the message in and
 * then enables the dialog button. Release drops the references and destroys the component.
 */
using UnityEngine;
using System.Collections;

public class TextSwitch : MonoBehaviour
{
    public UIPanel DialogPanel;
    public UILabel NameLabel;
    public UILabel TextLabel;
    public UITexture nextSprite;
    public NPC_Control playFrame;

    void Awake()
    {
        nextSprite.gameObject.SetActive(false);
        DialogPanel.gameObject.SetActive(false);
    }

    public void  setClear()
    {
        NameLabel.text = string.Empty;
        TextLabel.text = string.Empty;
        nextSprite.gameObject.SetActive(false);
    }

    public IEnumerator setContent(string name, string msg)
    {
        if (!DialogPanel.gameObject.activeInHierarchy)
        {
            DialogPanel.gameObject.SetActive(true);
        }

        if (NameLabel.Equals(null))
        {
            Debug.LogError("NameLabel is Null");
        }

        NameLabel.text = name;

        if (TextLabel.Equals(null))
        {
            Debug.LogError("TextLabel Is Null");
        }

        TextLabel.text = msg;
        // The text starts invisible so the 0.3 second tween fades it in, and the wait has the same
        // length so the button is enabled only after the fade.
        TextLabel.alpha = 0;

        TweenAlpha.Begin(TextLabel.gameObject, 0.3f, 1.0f);
        yield return new WaitForSeconds(0.3f);

        playFrame.dialogButton.enabled = true;
        yield break;
    }

    public void Release()
    {
        DialogPanel = null;
        NameLabel = null;
        TextLabel = null;
        nextSprite = null;
        playFrame = null;

        Destroy(this);
    }
}
