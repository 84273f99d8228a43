using UnityEngine;

/// <summary>
/// Base slot with shared label links; the Write methods are empty hooks for subclasses to override.
/// </summary>
public abstract class SNS_SlotBase : MonoBehaviour {
    [System.Serializable]
    public class NGUILink
    {
        public UILabel nick = null;  //– 닉네임이 들어 있는 문구
        public UILabel timeName = null;
        public UILabel timeValue = null; //– 날짜가 들어 있는 문구
        public UILabel buttonVisit = null;
        public UILabel buttonMemo = null;
        public UILabel buttonRequest = null;
    }

    public NGUILink gui = null;

    /// <summary>
    /// CListViewTest를 사용한 리스트에 접근하여 SNS_Slot 상속 클래스 전용 리스트 뷰를 만들기 위한 추상 클래스 입니다.
    /// 공용 함수이므로 SNS_Slot 상속 클래스 에서 각각 작성 됨.
    /// </summary>
    /// <typeparam name="T"> 슬롯에 기록할 데이터 클래스</typeparam>
    /// <param name="info"> 슬롯에 기록할 데이터 </param>
    public virtual void Write_SlotData<T>(T info) where T : class
    {

    }

    public virtual void Write_GFData(ref GameFriend_SlotInfo info)
    {

    }

    public virtual void Write_BBSMemoData(ref BBS_MemoInfo info)
    {

    }

    public virtual void Write_BBSHelloData()
    {

    }

    /// <summary>
    /// Has no override keyword, so it hides object.ToString and is used only through an
    /// SNS_SlotBase reference.
    /// </summary>
    public virtual string ToString()
    {
        return string.Empty;
    }
}
