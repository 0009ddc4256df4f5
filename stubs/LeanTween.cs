// Small working replacement for the LeanTween tweening library, which is not to be had here: only the
// members that src/ calls. Tweens run over frame time (Engine.Frame calls update); eases are linear.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { easeOutBounce, easeInElastic, easeOutElastic }

public class LTDescr
{
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal Vector3 to;
    internal float time;
    Vector3 from;
    float delay, passed;
    bool started;
    int loops = 1;
    Action onComplete;
    Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType ease) => this;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setLoopCount(int loops)
    {
        this.loops = loops;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    /// <summary>Takes the start value when the delay is over; each loop starts again from it. True when done.</summary>
    internal bool Step(float deltaTime)
    {
        if ((delay -= deltaTime) > 0)
            return false;
        if (!started)
        {
            started = true;
            from = get();
        }
        passed += deltaTime;
        Vector3 value = passed >= time ? to : from + (to - from) * (passed / time);
        set?.Invoke(value);
        onUpdate?.Invoke(value.x);
        if (passed < time)
            return false;
        if (--loops > 0)
        {
            passed = 0;
            return false;
        }
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr add(Func<Vector3> get, Action<Vector3> set, Vector3 to, float time)
    {
        LTDescr tween = new LTDescr { get = get, set = set, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return add(() => new Vector3(t.position.y, 0, 0), v => t.position = new Vector3(t.position.x, v.x, t.position.z), new Vector3(to, 0, 0), time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        add(() => gameObject.transform.position, v => gameObject.transform.position = v, to, time);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        add(() => gameObject.transform.localScale, v => gameObject.transform.localScale = v, to, time);

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) =>
        add(() => gameObject.transform.eulerAngles, v => gameObject.transform.eulerAngles = v, to, time);

    /// <summary>Runs from one number to another, handing each step to setOnUpdate.</summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time) =>
        add(() => new Vector3(from, 0, 0), null, new Vector3(to, 0, 0), time);

    /// <summary>A tween started by another's onComplete first steps in the next frame.</summary>
    public static void update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
            if (tween.Step(deltaTime))
                tweens.Remove(tween);
    }
}
