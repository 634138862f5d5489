/*
 * Runs named, delayed callbacks from one persistent GameObject created by Init, which must run
 * before Call and the other static methods that use the instance directly. Call stores a CallBack
 * under its name; Update counts each one down by scaled or unscaled frame time and fires it once
 * when it reaches zero, removing it first. Names are unique: calling again with a pending name
 * only resets its time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InvokeController:MonoBehaviour
{
    //instance. DONT change this without really neccessary
    private static InvokeController instance;

    /// <summary>
    /// Keyed by callback name; a name present here means its callback is still pending.
    /// </summary>
    private Dictionary<string, CallBack> callBackList;
    //cached array
    private CallBack[] callBackUpdatingArray;


    #region ManageMethods
    public static void Init()
    {
        if (instance==null)
        {
            GameObject invokeGameObj = new GameObject("InvokeController");
            DontDestroyOnLoad(invokeGameObj);
            instance = invokeGameObj.AddComponent<InvokeController>();
            instance.callBackList = new Dictionary<string, CallBack>(100);
            instance.callBackUpdatingArray = new CallBack[200];
        }
    }

    private static bool Hasinstance
    {
        get
        {
            if (instance== null)
                return false;
            else
                return true;
        }
    }

    private void RemoveAllCalls()
    {
        //clear cache array
        for (int i = 0; i < callBackUpdatingArray.Length; i++)
        {
            callBackUpdatingArray[i] = null;
        }
        //clear all list
        int length = callBackList.Count;
        // Keys are copied first because removing entries while enumerating the dictionary would
        // throw.
        string[] keys = new string[length];
        callBackList.Keys.CopyTo(keys, 0);
        for (int i = 0; i < length; i++)
        {
            callBackList[keys[i]]._delegate = null;
            callBackList.Remove(keys[i]);
        }
    }
    #endregion

    #region MonoBehaviourUpdate
    void Update()
    {
        {
            int length = callBackList.Count;
            if (length > callBackUpdatingArray.Length)
            {
                // Grows to twice the pending count when the cached array is too small, e.g. 250
                // callbacks gives 500 slots.
                callBackUpdatingArray = new CallBack[length * 2];
            }
            // Working from a copy lets callbacks add or remove entries during this loop without
            // breaking dictionary enumeration.
            callBackList.Values.CopyTo(callBackUpdatingArray, 0);
            for (int i = 0; i < length; i++)
            {
                CallBack current = callBackUpdatingArray[i];
                if (current!=null)
                {
                    // Each slot is cleared after reading so the array holds no references between
                    // frames.
                    callBackUpdatingArray[i] = null;
                    // Real-time callbacks use unscaled time, so they keep counting down while
                    // Time.timeScale is 0.
                    current._time -= current._useRealTime == true ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (current._time <= 0 && current._delegate != null)
                    {
                        // Removing before invoking lets the callback schedule the same name again
                        // as a fresh entry.
                        callBackList.Remove(current.name);
                        current._delegate();
                    }
                }
            }
        }
    }
    #endregion

    #region InvokeCallMethods

    public static void Call(string _name, float _time, Action _func, bool _useRealTime = false)
    {
        // A zero or negative delay runs the function at once without storing anything.
        if (!(float.IsPositiveInfinity(_time)) && _time <= 0)
        {
            _func();
            return;
        }
        if (instance.callBackList.ContainsKey(_name))
        {
            // The new function and real-time flag are ignored; only the remaining time changes.
            instance.callBackList[_name]._time = _time;
            return;
        }
        instance.callBackList.Add(_name, new CallBack(_name, _func, _time,_useRealTime));
    }


    public static void RemoveAll()
    {
        if (Hasinstance)
        {
            instance.RemoveAllCalls();
        }
    }

    public static void RemoveCall(string _name)
    {
        if (instance.callBackList.ContainsKey(_name))
        {
            // Clearing the delegate also stops a copy already taken by the current Update pass
            // from firing.
            instance.callBackList[_name]._delegate = null;
            instance.callBackList.Remove(_name);
        }
    }

    public static void RemoveCall(string _name, bool _doIt)
    {
        if (_doIt)
        {
            if (instance.callBackList.ContainsKey(_name))
            {
                // Runs the callback immediately instead of waiting for its timer, then drops it.
                instance.callBackList[_name]._delegate();
                instance.callBackList[_name]._delegate = null;
                instance.callBackList.Remove(_name);
            }
        }
        else
        {
            RemoveCall(_name);
        }
    }

    public static bool IsCalling(string _name)
    {
        if (instance.callBackList.ContainsKey(_name))
        {
            return true;
        }
        return false;
    }

    public static void ResetTime(string _name, float _time)
    {
        instance.callBackList[_name]._time = _time;
    }


    public static void ResetTime(string _name, float _time, bool _onlyIfBigger)
    {
        if (_onlyIfBigger)
        {
            // Only extends: with 1 second left, a request of 0.5 leaves it at 1, while 2 sets it
            // to 2. A missing name throws.
            if (instance.callBackList[_name]._time < _time)
            {
                ResetTime(_name, _time);
            }
        }
        else
        {
            ResetTime(_name, _time);
        }
    }
    #endregion
}

#region OtherInfoClass
/// <summary>
/// One pending entry: name matches its dictionary key and _time is the seconds still to wait.
/// </summary>
public class CallBack
{
    public string name;
    public Action _delegate;
    public float _time;
    public bool _useRealTime;

    public CallBack()
    {
    }


    public CallBack(string _name, Action _d, float _t, bool _realTime)
    {
        name = _name;
        _delegate = _d;
        _time = _t;
        _useRealTime = _realTime;
    }
}
#endregion
