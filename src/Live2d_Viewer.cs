/*
 * A preview copy of the avatar's layers. Awake collects eleven SimpleModel children by their
 * numbered names. Start restarts each one's motion through Reset. The array order follows those
 * names, where LEFT_HAND_ACC comes at slot 8 and CLOTH_TOP at slot 9.
 */
using UnityEngine;

public class Live2d_Viewer : MonoBehaviour
{

    #region varibale
    SimpleModel[] sortObjects;

    #endregion

    #region Unity Function
    void Awake()
    {
        // A child missing under these names makes FindChild return null, and the chained
        // GetComponent call then throws.
        sortObjects = new SimpleModel[]
        {
            transform.FindChild ("1.CLOTH_BACK").GetComponent<SimpleModel>()  //CLOTH_BACK
            ,transform.FindChild ("2.HAIR_ACC_BACK").GetComponent<SimpleModel>() //HAIR_ACC_BACK
            ,transform.FindChild ("3.HAIR_BACK").GetComponent<SimpleModel>()//HAIR_BACK
            ,transform.FindChild ("4.BODY").GetComponent<SimpleModel>()//BODY
            ,transform.FindChild ("5.FACE").GetComponent<SimpleModel>()//FACE
            ,transform.FindChild ("6.CLOTH_BOTTOM").GetComponent<SimpleModel>()//CLOTH_BOTTOM
            ,transform.FindChild ("7.RIGHT_HAND_ACC").GetComponent<SimpleModel>()//RIGHT_HAND_ACC
            ,transform.FindChild ("8.LEFT_HAND_ACC").GetComponent<SimpleModel>()//LEFT_HAND_ACC
            ,transform.FindChild ("9.CLOTH_TOP").GetComponent<SimpleModel>()//CLOTH_TOP
            ,transform.FindChild ("10.HAIR_FRONT").GetComponent<SimpleModel>()//HAIR_FRONT
            ,transform.FindChild ("11.HAIR_ACC_FRONT").GetComponent<SimpleModel>()//HAIR_ACC_FRONT
        };
    }

    // Use this for initialization
    void Start()
    {

        Reset();
    }
    #endregion

    #region Live2d Function
    /// <summary>
    /// 미리보기 리셋
    /// </summary>
    public void Reset()
    {
        // Stops each layer, switches it off, resets its motion and switches it back on. Unlike the
        // view's Reset, isload is not touched.
        for (int i = 0; i < sortObjects.Length; i++)
        {
                sortObjects[i].stopMotion();
                sortObjects[i].gameObject.SetActive(false);
                sortObjects[i].reset_Motion();
                sortObjects[i].gameObject.SetActive(true);
        }
    }

    
    #endregion
}
