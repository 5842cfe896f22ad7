// Replacement of the tween library's LTDescr: one tween (what it animates, from, to, time, delay,
// ease, loops, callbacks), advanced by LeanTween's frame update.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        MoveLocal,
        MoveLocalY,
        MoveCurvedLocal,
        Scale,
        RotateAroundLocal,
        RotateZ,
        Alpha,
        Color,
        Value
    }

    internal Kind kind;
    internal bool started;
    internal bool removed;
    internal float passed;
    internal float direction = 1f;
    internal Vector3 fromV;
    internal Vector3 toV;
    internal UnityEngine.Color fromColor;
    internal UnityEngine.Color toColor;
    internal Quaternion fromRotation;
    internal Vector3 axis;
    internal Action<float> onUpdateValue;
    internal Action onCompleteAction;
    internal Action<object> onCompleteParamAction;
    internal object onCompleteParam;
    internal Action<float> onUpdateRatio;
    internal AnimationCurve easeCurve;

    public int id { get; internal set; }
    /// <summary>
    /// In this stub this is the same number as id, while LeanTween packs a use counter into the
    /// unique id so that a reused tween slot gets a new number.
    /// </summary>
    public int uniqueId { get { return id; } }
    public Transform trans
    {
        get { return gameObject != null ? gameObject.transform : null; }
    }

    public GameObject gameObject { get; internal set; }
    public float time { get; internal set; }
    public float delay { get; internal set; }
    public LeanTweenType tweenType { get; internal set; } = LeanTweenType.linear;
    public LeanTweenType loopType { get; internal set; } = LeanTweenType.once;
    public int loopCount { get; internal set; }
    public bool orientToPath { get; internal set; }
    public bool useEstimatedTime { get; internal set; }
    public LTBezierPath path { get; internal set; }

    // How far the tween is through its current run, 0 to 1.
    public float ratioPassed
    {
        get { return time > 0f ? Mathf.Clamp01(passed / time) : (started ? 1f : 0f); }
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        tweenType = easeType;
        easeCurve = null;
        return this;
    }

    public LTDescr setEase(AnimationCurve curve)
    {
        tweenType = LeanTweenType.animationCurve;
        easeCurve = curve;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setTime(float time)
    {
        this.time = time;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        onCompleteAction = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam)
    {
        onCompleteParamAction = onComplete;
        this.onCompleteParam = onCompleteParam;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        if (kind == Kind.Value)
        {
            onUpdateValue = onUpdate;
        }
        else
        {
            onUpdateRatio = onUpdate;
        }
        return this;
    }

    public LTDescr setLoopType(LeanTweenType loopType)
    {
        this.loopType = loopType;
        return this;
    }

    public LTDescr setLoopOnce()
    {
        loopType = LeanTweenType.once;
        return this;
    }

    public LTDescr setLoopClamp()
    {
        loopType = LeanTweenType.clamp;
        if (loopCount == 0)
        {
            loopCount = -1;
        }
        return this;
    }

    public LTDescr setLoopCount(int loopCount)
    {
        if (loopType == LeanTweenType.once)
        {
            loopType = LeanTweenType.clamp;
        }
        this.loopCount = loopCount;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(-1);
    }

    // Each loop is there and back, so the run count is twice the loops; -1, 0 or too many to count
    // loop for ever.
    public LTDescr setLoopPingPong(int loops)
    {
        loopType = LeanTweenType.pingPong;
        loopCount = loops <= 0 || loops > int.MaxValue / 2 ? -1 : loops * 2;
        return this;
    }

    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if (loopType == LeanTweenType.once && (repeat > 1 || repeat < 0))
        {
            loopType = LeanTweenType.clamp;
        }
        return this;
    }

    public LTDescr setOrientToPath(bool doesOrient)
    {
        orientToPath = doesOrient;
        return this;
    }

    public LTDescr setMoveCurvedLocal()
    {
        if (path != null)
        {
            kind = Kind.MoveCurvedLocal;
        }
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnscaledTime)
    {
        useEstimatedTime = useUnscaledTime;
        return this;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        this.useEstimatedTime = useEstimatedTime;
        return this;
    }

    // Captures the starting values when the tween begins (after its delay), as the library does.
    void Init()
    {
        switch (kind)
        {
            case Kind.MoveLocal:
            case Kind.MoveLocalY:
                fromV = trans.localPosition;
                break;
            case Kind.Scale:
                fromV = trans.localScale;
                break;
            case Kind.RotateAroundLocal:
                fromRotation = trans.localRotation;
                break;
            case Kind.RotateZ:
                fromV = new Vector3(0f, 0f, trans.localEulerAngles.z);
                float to = toV.z;
                float d = Mathf.DeltaAngle(fromV.z, to);
                toV = new Vector3(0f, 0f, fromV.z + d);
                break;
            case Kind.Alpha:
                fromV = new Vector3(LeanTween.CurrentAlpha(gameObject), 0f, 0f);
                break;
            case Kind.Color:
                fromColor = LeanTween.CurrentColor(gameObject);
                break;
        }
    }

    float Ease(float t)
    {
        if (easeCurve != null)
        {
            return easeCurve.Evaluate(t);
        }
        return LeanTween.EaseValue(tweenType, t);
    }

    void Apply(float ratio)
    {
        float e = Ease(ratio);
        switch (kind)
        {
            case Kind.MoveLocal:
                trans.localPosition = Vector3.LerpUnclamped(fromV, toV, e);
                break;
            case Kind.MoveLocalY:
                Vector3 p = trans.localPosition;
                p.y = Mathf.LerpUnclamped(fromV.y, toV.y, e);
                trans.localPosition = p;
                break;
            case Kind.MoveCurvedLocal:
                // Only the position follows the path here, because orientToPath is never read,
                // while LeanTween turns the object along the path when orientToPath is set.
                trans.localPosition = path.point(e);
                break;
            case Kind.Scale:
                trans.localScale = Vector3.LerpUnclamped(fromV, toV, e);
                break;
            case Kind.RotateAroundLocal:
                trans.localRotation = fromRotation * Quaternion.AngleAxis(toV.x * e, axis);
                break;
            case Kind.RotateZ:
                Vector3 angles = trans.localEulerAngles;
                angles.z = Mathf.LerpUnclamped(fromV.z, toV.z, e);
                trans.localEulerAngles = angles;
                break;
            case Kind.Alpha:
                LeanTween.SetAlpha(gameObject, Mathf.LerpUnclamped(fromV.x, toV.x, e));
                break;
            case Kind.Color:
                LeanTween.SetColor(gameObject, UnityEngine.Color.LerpUnclamped(fromColor, toColor, e));
                break;
            case Kind.Value:
                if (onUpdateValue != null)
                {
                    onUpdateValue(Mathf.LerpUnclamped(fromV.x, toV.x, e));
                }
                break;
        }
        if (onUpdateRatio != null)
        {
            onUpdateRatio(ratio);
        }
    }

    // Advances the tween by dt seconds; true when it has finished (its completion already called).
    internal bool Update(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            Init();
        }
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        Apply(direction > 0f ? ratio : 1f - ratio);
        if (removed || ratio < 1f)
        {
            return false;
        }
        if (loopType == LeanTweenType.once || loopCount == 1)
        {
            return true;
        }
        if (loopCount > 1)
        {
            loopCount--;
        }
        if (loopType == LeanTweenType.pingPong)
        {
            direction = -direction;
        }
        passed = time > 0f ? (passed - time) % time : 0f;
        return false;
    }

    internal void CallOnComplete()
    {
        if (onCompleteAction != null)
        {
            onCompleteAction();
        }
        if (onCompleteParamAction != null)
        {
            onCompleteParamAction(onCompleteParam);
        }
    }

    public override string ToString()
    {
        return "LTDescr(id " + id + ", " + kind + " on " + (gameObject != null ? gameObject.name : "none") + ", time " + time
            + ", passed " + passed + ", delay " + delay + ", loop " + loopType + " " + loopCount + ")";
    }
}
