using UnityEngine;

/// <summary>
/// Holds the push registration id that the join and login requests send as "push_id". GameManager
/// adds it at start. No push service is linked in, so nothing registers and the id stays empty.
/// </summary>
public class GCM_Manager : MonoBehaviour
{
    private string registerId = string.Empty;

    /// <summary>
    /// The push registration id; empty while none has been given.
    /// </summary>
    public string GetRegister
    {
        get { return registerId; }
    }
}
