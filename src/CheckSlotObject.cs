/*
 * Shows a required count against a held count on two labels, and lights a yellow or red checkmark
 * depending on whether the held count meets the requirement. Awake looks up the labels and
 * checkmarks, then seeds the need label with "---" and the now label with "0". set_Need and
 * set_Now write the labels, and check_Value parses them back to compare. The label text is the
 * only stored copy of both numbers, so every method reads and writes through it.
 */
using UnityEngine;

public class CheckSlotObject : MonoBehaviour
{
    #region Variables
    UILabel needLabel;
    UILabel nowLabel;
    GameObject checkColor_Red;
    GameObject checkColor_Yellow;
    NguiAnim needAnim;
    NguiAnim nowAnim;
    
    /// <summary>
    /// Result of the last comparison in check_Value; it stays unchanged while the need label still
    /// reads "---".
    /// </summary>
    public bool isTrue = true;
    #endregion

    #region Unity Functions
    void Awake()
    {
        needLabel = transform.FindChild("Need Label").GetComponent<UILabel>();
        nowLabel  = transform.FindChild("Now Label").GetComponent<UILabel>();
        checkColor_Red =transform.FindChild("Type/checkmark red").gameObject;
        // Only the red mark is hidden here; the yellow mark keeps its scene state until
        // check_Value runs.
        checkColor_Red.gameObject.SetActive(false);
        checkColor_Yellow = transform.FindChild("Type/checkmark yellow").gameObject;
        needLabel.text = "---";
        nowLabel.text = "0";
    }
    #endregion

    #region Functions
    /// <summary>
    /// Adds to the shown count rather than replacing it: with "3" on the label, set_Now(2) shows 5,
    /// and a following set_Now(-1) shows 4.
    /// </summary>
    public void set_Now(int now) 
    {
        // 아이템 추가 혹은 변화 시 호출 
        int _now = int.Parse(nowLabel.text); 

        _now += now; 
        nowLabel.text = _now.ToString();
    }

    public void set_Need(int need)
    {
        needLabel.text = need.ToString();
    }

    /// <summary>
    /// 쌓여있는 주목을 보여줍니다.
    /// </summary>
    public void render_NeedValue()
    {
        AManager.instance.cameraColliderDelay(1f);
        needLabel.GetComponent<NguiAnim>().MoveIn();
    }

    /// <summary>
    /// 내가 가진 주목을 보여줍니다.
    /// </summary>
    public void render_NowValue()
    {
        AManager.instance.cameraColliderDelay(1f);
        nowLabel.GetComponent<NguiAnim>().MoveIn();
    }

    /// <summary>
    /// 필요한 주목수와 내가 가진 주목수를 비교하여 점수가 부족하면 빨간색 불이 들어오고 스케일과 알파값이 튕기게 됩니다.
    /// </summary>
    public void check_Value()
    {
        // "---" means set_Need has not been called yet, so no checkmark or isTrue change happens.
        if (needLabel.text != "---")
        {
            int _need = int.Parse(needLabel.text);
            int _now = int.Parse(nowLabel.text);

            // Equal counts pass: need 5 and now 5 light the yellow mark.
            if (_need <= _now)
            {
                checkColor_Yellow.SetActive(true);
                checkColor_Red.SetActive(false);
                isTrue = true;
            }
            else 
            {
                checkColor_Red.SetActive(true);
                checkColor_Yellow.SetActive(false);

                // On a shortfall the current count turns red and gets two endless ping-pong
                // tweens. Scale runs between 1 and 1.2, because from and to override the 1.3
                // target given to Begin. Alpha runs between 0.7 and 1.
                nowLabel.color = Color.red;
                TweenScale _stween = TweenScale.Begin(nowLabel.gameObject, 0.7f, VVector3.GetVector3(1.3f, 1.3f, 1));
                _stween.from = Vector3.one;
                _stween.to = VVector3.GetVector3(1.2f, 1.2f, 1);
                _stween.style = UITweener.Style.PingPong;

                TweenAlpha _atween = TweenAlpha.Begin(nowLabel.gameObject, 1.0f, 1);
                _atween.from = 0.7f;
                _atween.to = 1;
                _atween.style = UITweener.Style.PingPong;
                
                isTrue = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// Clears the references and destroys only this component; its GameObject stays.
    /// </summary>
    public void Release()
    {
        needLabel = null;
        nowLabel = null;
        checkColor_Red = checkColor_Yellow = null;
        Destroy(this);
    }
}
