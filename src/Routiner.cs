/*
 * Runs coroutines and per-frame callbacks on one hidden scene object, so code with no
 * MonoBehaviour of its own can use them. Each static entry point calls Init first, which creates
 * that object when needed. The delayed variants run a real-time wait before the work.
 */
using System;
using System.Collections;
using UnityEngine;

public class Routiner : MonoBehaviour
{
    private static Routiner instance;

    private Action onUpdate;

    private const float RealtimeEpsilon = 0.0001f;

    /// <summary>
    /// Uses unscaled real time, so changing Time.timeScale does not stretch the delay. The loop
    /// keeps yielding until the elapsed time exceeds the delay by the epsilon.
    /// </summary>
    private static IEnumerator WaitForRealtime(float delay)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup <= startTime + delay + RealtimeEpsilon)
        {
            yield return null;
        }
    }

    private void Update()
    {
        // Callbacks added through AddUpdate run here once per frame, in the order they were added.
        if (instance.onUpdate != null)
        {
            instance.onUpdate();
        }
    }

    private IEnumerator RunDelayed(Action callback, float delay)
    {
        IEnumerator wait = WaitForRealtime(delay);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }
        callback();
    }

    private IEnumerator RunDelayed(IEnumerator routine, float delay)
    {
        IEnumerator wait = WaitForRealtime(delay);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }
        // Steps the routine by hand after the wait, so its yielded values reach Unity unchanged.
        while (routine.MoveNext())
        {
            yield return routine.Current;
        }
    }

    public static void Init()
    {
        // Unity's bool test also treats a destroyed object as missing, so a fresh instance is
        // built in that case.
        if (!instance || !instance.gameObject)
        {
            instance = new GameObject("_routine").AddComponent<Routiner>();
            StaticObjectsManager.AddObject(instance.gameObject, false);
        }
    }

    public static void Stop(Coroutine routine)
    {
        if (instance == null)
        {
            return;
        }
        if (routine == null)
        {
            return;
        }
        instance.StopCoroutine(routine);
    }

    public static Coroutine GoDelayed(IEnumerator routine, float delay)
    {
        Init();
        return instance.StartCoroutine(instance.RunDelayed(routine, delay));
    }

    public static void AddUpdate(Action callback)
    {
        Init();
        instance.onUpdate += callback;
    }

    public static Coroutine Go(IEnumerator routine)
    {
        Init();
        return instance.StartCoroutine(routine);
    }

    public static Coroutine GoDelayed(Action callback, float delay)
    {
        Init();
        return instance.StartCoroutine(instance.RunDelayed(callback, delay));
    }
}
