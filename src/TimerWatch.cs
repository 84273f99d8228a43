/*
 * Holds the static instance set in Awake and a charge countdown value formatted as text.
 */
using UnityEngine;
using System;

public class TimerWatch : MonoBehaviour_Event {

    public static TimerWatch instance = null;
    public enum ITEMTYPE
    {
        HEALTH = 0,
    }


    /// <summary>
    /// Reads the manager from AManager on every access rather than caching it.
    /// </summary>
    private GameManager GM
    {
        get
        {
            return AManager.GetManager();
        }    
    }

    public ITEMTYPE IsType;

    private float timer;
    private double seconds;
    private int health;
    
    
    DateTime pausetime;
    DateTime ontime;
    TimeSpan span;
    
    int hour;
    int minute;
    int second;
    
    float maxtime = 600;
    double deleysecond;

    private delegate bool delegateCheck();

    Charge_Timer chargeTimer;


    public bool isCharge
    {
        get;
        set;
    }

    /// <summary>
    /// Returns the formatted charge timer; the struct's fields start at zero, giving "0 : 0" until
    /// they are set.
    /// </summary>
    public string Get_Charge
    {
        get
        {
            return chargeTimer.ToString();
        }
    }

	
	void Awake()
	{
		instance = this;
		health = AManager.instance.basic.Heart;

        health = 10;
	}

    private struct Charge_Timer
    {
        public int Minute;
        public int Second;

        /// <summary>
        /// Fields are not zero-padded, so Minute 5 and Second 7 give "5 : 7".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} : {1}", Minute, Second);
        }

        
    }

}
