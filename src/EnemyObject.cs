/*
 * Drives one enemy that walks from a left or right spawn point toward a target and reacts to what
 * it collides with. Start stores its resting position and hides it. Run activates it, picks its
 * sprite set and starts a position tween, and Update pauses or resumes that tween with
 * GuardGame_Control's isPlay flag. A trigger hit stops the tween, plays effects and changes the
 * shared slider through the control's MODEL. It then starts Reset, which puts the enemy back at
 * its stored position and hides it until the next Run.
 */
using UnityEngine;
using System.Collections;

public class EnemyObject : MonoBehaviour
{
    public Transform targetpos;
    private TweenPosition tweenmove;
    private Vector3 oripos;
    public ParticleSystem manhit;
    public UISprite sprite;
    private UISpriteAnimation spriteAnimation;
    public NguiAnim anims;
    public AudioSource audio;

    void Start()
    {
        // Saved before the object is hidden, so Reset can return the enemy here after each hit.
        oripos = transform.position;
        gameObject.SetActive(false);
        spriteAnimation = sprite.GetComponent<UISpriteAnimation>();
    }

    IEnumerator Reset()
    {
        // The 0.3 second delay lets the hit effects and MoveOut play before the object is moved
        // back and hidden.
        yield return new WaitForSeconds(0.3f);
        transform.position = oripos;
        gameObject.SetActive(false);
    }

    public void Run(GuardGame_Control.StartPosition _startpos, int type = 0, float speed = 2.0f)
    {
        setCharacter(type);
        gameObject.SetActive(true);
        anims.MoveIn();

        if (_startpos == GuardGame_Control.StartPosition.Left)
        {
            transform.position = GuardGame_Control.instance.LeftSpawn.position;
            // A negative x scale mirrors the sprite, so an enemy from the left faces the opposite
            // way from one that spawns on the right.
            transform.localScale = VVector3.GetVector3(-1, 1, 1);
        }
        else
        {
            transform.position = GuardGame_Control.instance.RightSpawn.position;
            transform.localScale = VVector3.GetVector3(1, 1, 1);
        }
        // The tween lasts speed seconds, so a larger value gives a slower walk. For example, 2.0
        // reaches the target in two seconds of unpaused play.
        tweenmove = TweenPosition.Begin(gameObject, speed, targetpos.transform.position);
    }

    void Update()
    {
        if (GuardGame_Control.instance != null)
        {
            if (GuardGame_Control.instance.isPlay.Equals(true))
            {
                if (tweenmove != null)
                {
                    tweenmove.enabled = true;
                }
            }
            else
            {
                if (tweenmove != null)
                {
                    tweenmove.enabled = false;
                }
            }
        }
    }

    void setCharacter(int type = 0)
    {
        // Type 0 selects the first sprite prefix, and every other value, negatives included,
        // selects the second.
        if (type.Equals(0))
        {
            spriteAnimation.namePrefix = "mob_1-";
        }
        else
        {
            spriteAnimation.namePrefix = "mob_2-";
        }
    }
   
    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Hit : " + other.name + "/" + other.tag);
        // Being within 5 units of the parent's origin on x, or touching the object named Center
        // Box, counts as a center hit. This test comes first, so a Girl collision inside that band
        // is handled as a center hit.
        if ((transform.localPosition.x > -5.0f && transform.localPosition.x < 5.0f) || (other.name.Equals("Center Box")))
        {
            
            Debug.Log("중앙 센터와 부딪힘.");
            // tweenmove is cleared below, so later triggers in the same run do nothing and each
            // run is scored only once.
            if (tweenmove != null)
            {
                tweenmove.enabled = false;
                tweenmove = null;
                manhit.Play();
                anims.MoveOut();
                audio.Play();

                // The coroutine is started by its name, so the method must keep the name Reset.
                StartCoroutine("Reset");
                GuardGame_Control.instance.MODEL.set_SliderValue(-GuardGame_Control.instance.minusHP);
                GuardGame_Control.instance.MODEL.manObjectShake(ref GuardGame_Control.instance.ht);
            }

        }
        else if (other.name.Equals("Girl"))
        {
            Debug.Log("여자캐릭터와 부딛힘");
            if (tweenmove != null)
            {
                tweenmove.enabled = false;
                tweenmove = null;
                anims.MoveOut();
                ParticleSystem hiteffect = GuardGame_Control.instance.MODEL.getHitEffect();
                
                // When getHitEffect returns null, the enemy still leaves and resets, but plusHP is
                // not added.
                if (hiteffect != null)
                {
                    hiteffect.transform.position = transform.position;
                    hiteffect.gameObject.SetActive(true);
                    hiteffect.Play();
                    GuardGame_Control.instance.MODEL.set_SliderValue(GuardGame_Control.instance.plusHP);
                }
                StartCoroutine("Reset");
            }
        }
    }
    void OnDestroy()
    {
        tweenmove = null;
        targetpos = null;
        manhit = null;
        sprite = null;
        spriteAnimation = null;
        anims = null;
        audio = null;
    }
}
