// Stand-in for the LeanTween tweening library: move and color tweens with delay, ease,
// estimated (unscaled) time and a completion callback. Tweens advance once a frame from a
// hidden object's Update, inside the engine's own loop, reach their end value, then complete.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three of the library's many ease types exist here, and Advance eases only easeOutQuad:
/// every other type, notUsed included, moves linearly.
/// </summary>
public enum LeanTweenType { notUsed, linear, easeOutQuad }

public class LTDescr
{
    internal GameObject target;
    internal bool isColor;
    internal Vector3 from;
    internal Vector3 to;
    internal Color fromColor;
    internal Color toColor;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool useEstimatedTime;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimated) { useEstimatedTime = useEstimated; return this; }

    /// <summary>True once the end value is reached.</summary>
    internal bool Advance()
    {
        float dt = useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0) return false;
            dt = -delay;
        }
        SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
        if (!started)
        {
            started = true;
            from = target.transform.position;
            if (sr != null) fromColor = sr.color;
        }
        passed += dt;
        float t = time <= 0 ? 1f : Mathf.Clamp01(passed / time);
        float e = ease == LeanTweenType.easeOutQuad ? -t * (t - 2f) : t;
        if (!isColor) target.transform.position = from + (to - from) * e;
        else if (sr != null) sr.color = Color.Lerp(fromColor, toColor, e);
        return t >= 1f;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static GameObject runner;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr { target = gameObject, to = to, time = time });
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        return Add(new LTDescr { target = gameObject, isColor = true, toColor = to, time = time });
    }

    static LTDescr Add(LTDescr tween)
    {
        if (!runner)
        {
            tweens.Clear();
            runner = new GameObject("~LeanTween");
            runner.AddComponent<Runner>();
        }
        tweens.Add(tween);
        return tween;
    }

    class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (LTDescr tween in tweens.ToArray())
            {
                if (!tween.target || !tween.Advance()) continue;
                tweens.Remove(tween);
                // An exception from the completion callback is caught and logged here, so the
                // remaining tweens still advance this frame; the library does not catch it.
                try { tween.onComplete?.Invoke(); }
                catch (Exception e) { Engine.Report(e); }
            }
        }
    }
}
