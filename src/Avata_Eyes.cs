/*
 * Blinks the eyes by briefly showing a UITexture, or failing that a UISprite, on this object.
 * Start hides it, and Update counts time and shows it once the delay passes. Reset hides it again
 * 0.1 seconds later and picks a new delay. The call flag stops Update from triggering again while
 * a blink is pending.
 */
using UnityEngine;

/// <summary>
/// Avata에서 눈에 관련된 모듈.
/// 아이디어: 일정 시간 텀으로 블링크 이미지 보여주기.
/// </summary>
public class Avata_Eyes : MonoBehaviour {
    float rndTimer;
    UITexture EyesTexture;
    UISprite eyes;
    float timer;
    bool call=false;

	void Start () 
    {
        // Integer Random.Range excludes its upper bound, so the first blink waits 1, 2 or 3
        // seconds and later ones wait 3 or 4.
        rndTimer = Random.Range(1,4);
        
       EyesTexture = transform.GetComponent<UITexture>();
       eyes=transform.GetComponent<UISprite>();
       if (EyesTexture != null)
       {
           EyesTexture.enabled = false;
       }
       else if (eyes != null)
       {
           eyes.enabled = false;
       }
	}
	
	void Update () 
    {
        timer += Time.deltaTime;
        if(timer>rndTimer && !call)
        {
            if (EyesTexture != null)
            {
                EyesTexture.enabled = true;
            }
            else if (eyes != null)
            {
                eyes.enabled = true;
            }
            call = true;
            Invoke("Reset",0.1f);
        }
	}

    void Reset()
    {
        if (EyesTexture != null)
        {
            EyesTexture.enabled = false;
        }
        else if (eyes != null)
        {
            eyes.enabled = false;
        }
        rndTimer = Random.Range(3,5);
        call = false;
        timer = 0;
    }
    void Destroy()
    {
        EyesTexture = null;
        eyes = null;
    }
}
