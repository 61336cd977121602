// Stand-in for the LeanTween tweening library: moves transforms over frame time with an easing curve.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

/// <summary>
/// Only five easings exist in this stub, while LeanTween's LeanTweenType has many more, among them
/// easeOutQuad, easeInBack and punch.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInOutQuad,
    easeInExpo,
    easeOutExpo,
    easeInOutExpo,
}

public static class LeanTween
{
    // Moves the object's world position to `to` over `time` seconds.
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Tweens.Add(new LTDescr(gameObject, time, from => to));
    }

    // Moves the object's world y to `to` over `time` seconds, x and z stay.
    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        return Tweens.Add(new LTDescr(gameObject, time, from => new Vector3(from.x, to, from.z)));
    }

    // Stops the tween with this id on the object, calling its completion action if asked.
    public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete)
    {
        var tween = Tweens.Find(gameObject, uniqueId);
        if (tween == null)
        {
            return;
        }
        Tweens.Remove(tween);
        if (callOnComplete)
        {
            Complete(tween);
        }
    }

    static void Complete(LTDescr tween)
    {
        try
        {
            if (tween.onComplete != null)
            {
                tween.onComplete();
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static TweenList Tweens
    {
        get { return StandInRunner.Session<TweenList>(); }
    }

    sealed class TweenList
    {
        readonly List<LTDescr> running = new List<LTDescr>();
        int lastId;

        public TweenList()
        {
            StandInRunner.EveryFrame(Step);
        }

        public LTDescr Add(LTDescr tween)
        {
            tween.id = ++lastId;
            // Nothing caps how many tweens run at once here, unlike LeanTween, which by default
            // allows only a fixed maximum.
            running.Add(tween);
            return tween;
        }

        public LTDescr Find(GameObject gameObject, int id)
        {
            return running.Find(t => t.id == id && ReferenceEquals(t.target, gameObject));
        }

        public void Remove(LTDescr tween)
        {
            running.Remove(tween);
        }

        void Step()
        {
            foreach (var tween in running.ToArray())
            {
                if (!running.Contains(tween))
                {
                    continue;
                }
                if (tween.target == null)
                {
                    running.Remove(tween);
                }
                else if (tween.Advance(Time.deltaTime))
                {
                    running.Remove(tween);
                    Complete(tween);
                }
            }
        }
    }
}

public class LTDescr
{
    public int id;

    internal readonly GameObject target;
    internal Action onComplete;
    readonly float duration;
    readonly Func<Vector3, Vector3> destination;
    LeanTweenType ease = LeanTweenType.linear;
    bool started;
    Vector3 from;
    Vector3 to;
    float passed;

    internal LTDescr(GameObject target, float duration, Func<Vector3, Vector3> destination)
    {
        this.target = target;
        this.duration = duration;
        this.destination = destination;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setEaseInExpo()
    {
        return setEase(LeanTweenType.easeInExpo);
    }

    public LTDescr setEaseOutExpo()
    {
        return setEase(LeanTweenType.easeOutExpo);
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // Moves the transform by one frame; true once the end is reached.
    internal bool Advance(float deltaTime)
    {
        var transform = target.transform;
        if (!started)
        {
            started = true;
            from = transform.position;
            to = destination(from);
        }
        passed += deltaTime;
        float t = duration > 0f ? Math.Min(passed / duration, 1f) : 1f;
        transform.position = t >= 1f ? to : from + (to - from) * Ease(ease, t);
        return t >= 1f;
    }

    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInExpo:
                return t <= 0f ? 0f : Pow2(10f * (t - 1f));
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Pow2(-10f * t);
            case LeanTweenType.easeInOutExpo:
                if (t <= 0f || t >= 1f)
                {
                    return t;
                }
                return t < 0.5f ? Pow2(20f * t - 10f) / 2f : 1f - Pow2(10f - 20f * t) / 2f;
            default:
                return t;
        }
    }

    static float Pow2(float x)
    {
        return (float)Math.Pow(2.0, x);
    }
}
