using System;

[Serializable]
public struct StorySlotInfo
{
    public int idx;
    public string filename;             // 프리팹 파일명
    public OtherStorySlot.SlotType eventtype;

    /// <summary>
    /// Defaults to false, so a newly created slot starts closed until set.
    /// </summary>
    public bool open;                   // 오픈 여부
    public string tip;                  //팁 스트링

    public string talkfile;             //트리거를 가진 버튼을 눌렀을 시에 불러와질 대화
    public string commandfile;          //트리거를 가진 버튼을 눌렀을 시에 가질 명령
}
