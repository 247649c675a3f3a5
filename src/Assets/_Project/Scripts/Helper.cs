/*
 * Extension helpers: a three-way dispatch on interaction result states, and random picks from
 * arrays, either distinct or, when allowed, in repeated batches.
 */
using LanguageExt;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

[DebuggerStepThrough]
public static class Helper
{
    /// <summary>
    /// Wraps an action as a function returning default(T), so the Action overload of Match can
    /// reuse the Func one.
    /// </summary>
    public static Func<T> ToFunc<T>(this Action action) => () =>
    {
        action.Invoke();
        return default;
    };

    public static T Match<T>(this InteractionResolver.ResultState resultState, Func<T> onContinue, Func<T> onSolved,
        Func<T> onFail)
    {
        switch (resultState)
        {
            case InteractionResolver.ResultState.Continue:
                return onContinue();
            case InteractionResolver.ResultState.Solved:
                return onSolved();
            case InteractionResolver.ResultState.Fail:
                return onFail();
            default:
                throw new NotSupportedException($"{resultState} not supported");
        }
    }

    public static void Match(this InteractionResolver.ResultState resultState, Action onContinue, Action onSolved,
        Action onFail)
    {
        resultState.Match(onContinue.ToFunc<bool>(), onSolved.ToFunc<bool>(), onFail.ToFunc<bool>());
    }

    /// <summary>
    /// Lazy iterator: the range check and every random draw happen only when the result is
    /// enumerated.
    /// </summary>
    public static IEnumerable<T> GetRandom<T>(this T[] values, int count, bool allowOverPicking = false)
    {
        if (count > values.Length && allowOverPicking == false)
            throw new ArgumentOutOfRangeException(nameof(count), count, "count may not exceed array length.");

        if (allowOverPicking && count > values.Length)
        {
            // Picks in batches of at most the array length, each batch distinct: 5 picks from 2
            // values gives batches of 2, 2 and 1.
            for (int i = count; i > 0;)
            {
                var j = Mathf.Min(i, values.Length);
                foreach (var value in values.GetRandom(j))
                {
                    yield return value;
                }

                i -= values.Length;
            }

            yield break;
        }

        var flags = new bool[values.Length];

        for (int i = 0; i < count; i++)
        {
            // Takes a random start, then steps with wraparound to the next unused index, so the
            // yielded entries are distinct; count never exceeds the length here.
            int index = UnityEngine.Random.Range(0, values.Length);
            while (flags[index])
            {
                index = (index + 1) % values.Length;
            }

            yield return values[index];
            flags[index] = true;
        }
    }

    public static T GetRandom<T>(this T[] values)
    {
        // Throws ArgumentOutOfRangeException on an empty array, since 1 exceeds its length.
        return values.GetRandom(1).First();
    }
}
