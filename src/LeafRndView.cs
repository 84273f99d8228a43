using UnityEngine;
using System.Collections;

// 잎들의 움직임을 랜덤하게 플레이합니다.

public class LeafRndView : MonoBehaviour
{
    /// <summary>
    /// Plays the leaf animation one cycle at a time, with a random pause of 2 to 4 seconds between
    /// cycles.
    /// </summary>
    AF_SPRITE_ANI leafAnim;
	float timer;
	public bool isWait;

    void Awake()
    {
        leafAnim = transform.GetComponent<AF_SPRITE_ANI>();
        leafAnim.m_isLoop = false;
        leafAnim.m_isPause = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The animation pauses itself at the end of a non-looping cycle. isWait keeps more than
        // one restart coroutine from starting.
        if (leafAnim.m_isPause && isWait == false)
        {
            isWait = true;
            // The int overload of Random.Range excludes its upper bound, so the delay is 2, 3 or 4
            // seconds.
            StartCoroutine(LeafPlay(Random.Range(2, 5)));
        }
    }
	/// <summary>
	/// 한번만 플레이 후 _delay 시간 후 다시 한 주기를 플레이합니다.
	/// </summary>
	/// <param name="_delay">_대기 시간.</param>
	/// <returns>Play Loop</returns> 
	IEnumerator LeafPlay(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		
		leafAnim.m_isPause = false;
		leafAnim.m_isLoop = true;
		isWait = false;
		// Looping stays on for 0.1 s so that playback restarts, then it is turned off again so
		// only one cycle plays.
		yield return new WaitForSeconds(0.1f);
		leafAnim.m_isLoop = false;
	}

    void OnDestroy()
    {
        leafAnim = null;
    }
}
