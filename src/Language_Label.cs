/*
 * Sets the attached UILabel's text to common text entry idx when the object starts.
 */
using UnityEngine;

public class Language_Label : MonoBehaviour
{
    UILabel label;
    public int idx;
    void Awake()
    {
        label = GetComponent<UILabel>();
    }
    void Start()
    {
        // Any thrown exception leaves the label's existing text unchanged.
        try
        {
            label.text = AManager.instance.get_CommonText(idx);
        }
        catch (System.Exception)
        {
            
        }
    }

    void OnDestroy()
    {
        label = null;
    }
}
