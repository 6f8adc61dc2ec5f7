/*
 * Small shared helpers: an index-of-minimum search over any sequence, an integer clamp, a
 * null-checking Optional wrapper with its Null factory, and two identical ways of running a
 * callback after a delay by starting a coroutine on a MonoBehaviour. None of them keep state
 * between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class Utils
{
    /// <summary>
    /// Returns the position of the first smallest element under isSmallerThan, and ties keep the
    /// earlier index because only a strictly smaller element replaces the current minimum. For [3,
    /// 1, 1] with (a, b) =&gt; a &lt; b the result is 1. An empty sequence also returns 0.
    /// </summary>
    public static int minIndexWhere<T>(this IEnumerable<T> list, Func<T, T, bool> isSmallerThan)
    {
        var enumerator = list.GetEnumerator();
        if (!enumerator.MoveNext()) return 0;

        var currentMin = enumerator.Current;
        var currentIndex = 0;
        var iteration = 1;
        while(enumerator.MoveNext())
        {
            if(isSmallerThan(enumerator.Current, currentMin))
            {
                currentMin = enumerator.Current;
                currentIndex = iteration;
            }
            iteration++;
        }
        return currentIndex;
    }

    /// <summary>
    /// Example: clamp(12, 0, 10) gives 10 and clamp(-3, 0, 10) gives 0.
    /// </summary>
    public static int clamp(int value, int min, int max)
    {
        return (value < min) ? min : (value > max) ? max : value;
    }
}

[Serializable]
public class Optional<T>
{
    public T value;

    public Optional(T value)
    {
        this.value = value;
    }

    /// <summary>
    /// Only null counts as empty, so for a non-nullable value type T the callback always runs, even
    /// on a default value.
    /// </summary>
    public void ifsome(Action<T> func)
    {
        if (value != null)
        {
            func(value);
        }
    }

    /// <summary>
    /// If func returns null, the result is still an Optional, and it then behaves as empty.
    /// </summary>
    public Optional<U> map<U>(Func<T, U> func)
    {
        if (value != null)
        {
            return new Optional<U>(func(value));
        }
        return new Optional<U>(default(U));
    }

    public Optional<U> flatMap<U>(Func<T, Optional<U>> func)
    {
        if (value != null)
        {
            return func(value);
        }
        return new Optional<U>(default(U));
    }

    public T unwrap()
    {
        if (value == null)
        {
            throw new Exception("Unwrapping an optional what");
        }
        return value;
    }

    public T valueOr(T another)
    {
        if (value == null)
        {
            return another;
        }
        return value;
    }
}

public class Null
{
    public Null()
    {
    }

    public static Optional<T> from<T>(T obj)
    {
        return new Optional<T>(obj);
    }

    public static U map<T, U>(T obj, Func<T, U> func)
    {
        if (obj != null)
        {
            return func(obj);
        }
        return default(U);
    }
}

public class Dispatch
{
    public Dispatch()
    {
    }

    /// <summary>
    /// The delay is a WaitForSeconds coroutine owned by obj, so it counts scaled game time, and the
    /// callback does not run if obj's coroutines are stopped first.
    /// </summary>
    public static void after(MonoBehaviour obj, float seconds, Action callback)
    {
        obj.StartCoroutine(Dispatch.afterEnumerator(seconds, callback));
    }

    private static System.Collections.IEnumerator afterEnumerator(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
        yield break;
    }
}

public static class ExtensionMethods
{
    public static void dispatchAfter(this MonoBehaviour obj, float seconds, Action callback)
    {
        obj.StartCoroutine(afterEnumerator(seconds, callback));
    }

    private static System.Collections.IEnumerator afterEnumerator(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
        yield break;
    }
}
