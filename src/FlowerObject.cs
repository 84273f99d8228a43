/*
 * Drives one falling flower in the catch game. Play names and skins it, sets its point value and
 * starts a tween 1300 units down, and Update pauses that tween whenever FlowerCatch_Control.isPlay
 * is false. A correct touch runs touch_Right, which hides the flower, shows its points and rewinds
 * it. A wrong touch runs miss_Touch, and reaching the end line or a catch-tagged collider hides
 * the flower.
 */
using UnityEngine;
using System.Collections;

public class FlowerObject : MonoBehaviour
{
    public UISprite sprite;
    private TweenPosition pos;
    public NguiAnim missAnim;
    public int point;

    void Awake()
    {
        missAnim.gameObject.SetActive(false);
    }

    void Update()
    {
        if (pos != null)
        {
            pos.enabled = (FlowerCatch_Control.instance.isPlay.Equals(true)) ? true : false;
        }
    }
  
	public void Play(string type, float speed)
    {
        missAnim.gameObject.SetActive(false);
        missAnim.transform.rotation = Quaternion.Euler(Vector3.zero);

        // The GameObject takes the type string as its name.
        name = type;
        GetComponent<Collider>().enabled = true;
        sprite.enabled = true;
        sprite.spriteName = type;
        // Moves 1300 units down and 20 forward in z from wherever the flower starts, over speed
        // seconds.
        pos = TweenPosition.Begin(gameObject, speed, transform.localPosition + VVector3.GetVector3(0,-1300,20));
        pos.enabled = true;
        pos.PlayForward();
        
        // flower1, flower2 and flower5 score 15, flower4 scores 20, flower3 scores 10, and any
        // other type scores 5.
        switch (type)
        {
            case "flower1":
            case "flower2":
            case "flower5":
                point = 15;
                break;
            case "flower4":
                point = 20;
                break;
            case "flower3":
                point = 10;
                break;
            default:
                point = 5;
                break;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.name.Equals("end line") || collider.CompareTag("catch"))
        {
            gameObject.SetActive(false);
        }
    }

    public IEnumerator touch_Right()
    {
        Debug.Log("터치 클릭");
        // Disabling the collider first stops a second touch or trigger from acting while the
        // points show. Play must already have run, because pos is used below.
        GetComponent<Collider>().enabled = false;

        pos.enabled = false;
        sprite.enabled = false;
        
        FlowerCatch_Control.instance.PlayHitEffect(transform.localPosition);

        UILabel pt = FlowerCatch_Control.instance.getPointLabel();
        pt.transform.position = transform.position;

        pt.text = point.ToString();
        pt.gameObject.SetActive(true);

        pt.GetComponent<NguiAnim>().MoveIn();
        pt.GetComponent<NguiAnim>().MoveOut();
        // Integer Random.Range gives a tilt from -20 to 19 degrees.
        pt.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));
        yield return new WaitForSeconds(0.6f);

        // Moves the flower back to the start of its tween before hiding it.
        pos.ResetToBeginning();
        gameObject.SetActive(false);
    }

    public IEnumerator miss_Touch()
    {
        // A miss that is already showing is left alone, so rapid misses do not restart it.
        if (missAnim.gameObject.activeInHierarchy.Equals(true))
            yield break;

        missAnim.gameObject.SetActive(true);

        missAnim.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));
        missAnim.MoveIn();
        yield return new WaitForSeconds(0.3f);

        missAnim.MoveOut();
    }

    void Destroy()
    {
        sprite = null;
        pos = null;
        missAnim = null;
        Destroy(this);
    }
}
