/*
 * A MonoBehaviour made of small delegate exercises: Action, Func, custom delegate types, anonymous
 * methods, lambdas and multicast chains. Each one logs its results with Debug.Log. Start runs only
 * Lamdas_Test. Name is a property guarded by a lock.
 */
using UnityEngine;
using System;

public class Effective : MonoBehaviour
{
    private string name;
    private object syncHandle = new object();
    /// <summary>
    /// Reads and writes both take the lock on syncHandle. The setter throws ArgumentException for
    /// null or empty values before it takes the lock.
    /// </summary>
    public string Name
    {
        get
        {
            lock (syncHandle)
            {
                return name;
            }
        }
        set
        {
            if (string.IsNullOrEmpty(value))
                throw new System.ArgumentException("Name cannot be black", "Name");

            lock (syncHandle)
            {
                name = value;
            }
        }
    }

    void Start()
    {
        Lamdas_Test();
    }

    #region Action
    void ActionDelegate_Test()
    {
        Action aD = delegate() { Debug.Log("Action()"); };
        aD();

        int re = 0;
        // The anonymous method captures the local re, so intD(3) sets re to 9.
        Action<int> intD = delegate(int x) { re = x * x; };
        intD(3);
        Debug.Log("re : " + re);

        Action<double, double> divDouble = delegate(double x, double y)
        {
            double div = x / y;
            Debug.Log("Action<T1, T2>(" + x + " , " + y + "):" + div);
        };
        // The ints are converted to double, so this logs 22 / 7, about 3.142857.
        divDouble(22, 7);
    }
    #endregion

    #region Func
    /// <summary>
    /// Static multicast delegate. Each SetAction appends to it, and nothing here clears it.
    /// </summary>
    public static System.Action myAction;

    public static void SetAction(System.Action func)
    {
        myAction += func;
    }

    public static void Func1() { Debug.Log("Func1 Enter"); }
    public static void Func2() { Debug.Log("Func2 Enter"); }

    void Func_Test()
    {
        SetAction(Func1);
        SetAction(Func2);

        // Runs Func1 and then Func2, in the order they were added. A second Func_Test would append
        // both again, so each would run twice.
        myAction();
    }
    #endregion

    public delegate int Print(string msg);

    public static int SpeakA(string msg)
    {
        Debug.Log("A :" + msg);
        return 0;
    }
    public static int SpeakB(string msg)
    {
        Debug.Log("B : " + msg);
        return 1;
    }

    void Delegate_Test()
    {
        Print print = SpeakA;

        // Logs "A :Hello". SpeakA's return value of 0 is discarded.
        print("Hello");
    }

    void delegateFunc_Test()
    {
        Func<int> a = delegate() { return 10; };

        Func<int, int> b = delegate(int x) { return x * 2; };

        Action<int> c = delegate(int x) { Debug.Log(x); };

        Debug.Log(a);
        // Logs 6. The line below logs 10.
        Debug.Log(b(3));
        c(10);
    }

    #region Lamdas
    private delegate int Calculate(int a, int b);

    private delegate void DoSomething();

    void Lamda_Test()
    {
        Calculate Add = (a, b) => { return a + b; };

        // Logs 4.
        Debug.Log(Add(1, 3));

        DoSomething doit = () => { Debug.Log("두잇"); };

        doit();
    }
    #endregion

    #region Anonymous Function (무명 함수)
    private delegate string Fire(string location);

    void anonymousfunction_Test()
    {
        Fire fire = delegate(string location) { return location; };

        Debug.Log(fire("here"));


    }
    #endregion

    #region delegate 체이닝
    private delegate void MyFire(string location);

    public static void call119(string location) { Debug.Log("불난곳 : " + location); }
    public static void shout(string location) { Debug.Log("소리친곳:" + location); }
    public static void escape(string location) { Debug.Log("도망가는곳 :" + location); }


    void delegatechain_Test()
    {
        MyFire fire;

        fire = new MyFire(call119);
        // call119 is added a second time, so it runs twice.
        fire += new MyFire(call119);
        fire += new MyFire(shout);
        fire += new MyFire(escape);

        // Calls the chained methods in the order they were added: call119, call119, shout, escape.
        fire("우리집에서");
    }
    #endregion

    #region Lambdas

    private delegate string Co(string[] args);
    string[] args = new string[] { "hi", "hello", "good" };

    void Lamdas_Test()
    {
        // Logs each string, then joins the strings in array order. With args this returns
        // "hihellogood", which the next line logs.
        Co lambda = (string[] str) =>
        {
            string ret = string.Empty;
            foreach (string item in str)
            {
                ret += item;
                Debug.Log("Add string is " + item);
            }
            return ret;
        };
        Debug.Log(lambda(args));
    }
    #endregion
}
