/*
 * Hides its own object whenever it is enabled while the user's mail count is zero or less.
 */
using UnityEngine;

public class PostNew_Check : MonoBehaviour
{
    private void OnEnable()
    {
        if (AManager.GetManager().Userinfo.mailCount > 0)
            this.gameObject.SetActive(true);
        else
            this.gameObject.SetActive(false);
    }
}
