using UnityEngine;

/// <summary>
/// A struct, so list elements are copies: changing a field means writing the element back into the
/// list.
/// </summary>
[System.Serializable]
public struct PresentSlotInfo {
    public int itemidx;
	public string itemSpriteName;
    public string itemName;
    public string GiveDescription;
    public string LimitMessage;
	
	/// <summary>
	/// 기본 생성자. 아이템 번호, 아이템 아이콘의 이미지 이름, 아이템 이름, 지급 설명 텍스트, 제한 메시지.
	/// </summary>
	/// <param name="_itemidx">Item index.</param>
	/// <param name="_itemspritename">Item sprite name.</param>
	/// <param name="_itemname">Item name.</param>
	/// <param name="_givedescription">Give description.</param>
	/// <param name="_limitmessage">Limit message.</param>
    public PresentSlotInfo(int _itemidx, string _itemspritename, string _itemname, string _givedescription, string _limitmessage) {
		itemidx = _itemidx;
		itemSpriteName = _itemspritename;
		itemName = _itemname;
        GiveDescription = _givedescription; 
        LimitMessage = _limitmessage;
    }

	/// <summary>
	/// Shows only the name and the icon sprite name, for logging.
	/// </summary>
	public override string ToString () {
		return string.Format("이름 : {0} , 아이콘파일 : {1} " , itemName , itemSpriteName);
    }
}
