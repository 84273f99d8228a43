/*
 * Abstract contract for panels: Open shows, Close is a coroutine.
 */
using UnityEngine;
using System.Collections;

public abstract class NguiAnimBase : MonoBehaviour
{
    public abstract void Open();
    public abstract IEnumerator Close();
}
