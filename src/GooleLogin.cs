using UnityEngine;

/// <summary>
/// This has no behaviour of its own. Only the message-listener base type is inherited.
/// </summary>
public class GooleLogin : MonoBehaviour_Event
{
    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }
}
