using System.Collections;
using UnityEngine;

/// <summary>
/// サブパネルの基底クラス
/// </summary>
public abstract class SubPanel : MonoBehaviour
{
    /// <summary>
    /// 開く
    /// </summary>
    public abstract void Open();

    /// <summary>
    /// 閉じる
    /// </summary>
    public abstract IEnumerator Close();

    /// <summary>
    /// パネルを解放します
    /// </summary>
    public abstract void Release();
}
