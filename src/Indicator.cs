/*
 * Rotates the attached sprite in steps: every 0.09 seconds it adds 30 degrees around Z, so twelve
 * steps make a full turn.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
    UISprite sprite;
    Vector3 rot;
    Vector3 addrot;
    float timer;
    float timeoffset = 0.09f;


    void Start()
    {
        addrot = new Vector3(0, 0, 30);
        sprite = transform.GetComponent<UISprite>();
    }


    void Update()
    {
        timer += Time.deltaTime;
        if (timer > timeoffset)
        {
            timer = 0;
            rot += addrot;
            sprite.transform.rotation = Quaternion.Euler(rot);
        }
    }
}
