// Replacement of the tween library's LeanTween: starts tweens and runs them on the engine's frame
// loop from a hidden "~LeanTween" object (made on first use, kept across scene loads, made again
// if it was destroyed).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
    /// <summary>
    /// This list grows without limit in this stub, while LeanTween keeps a fixed pool of tweens
    /// sized by init and logs an error when a tween is started with the pool full.
    /// </summary>
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;
    static int nextId;

    // How many tweens are running or waiting on their delay.
    public static int tweensRunning
    {
        get { return tweens.Count; }
    }

    public static void init()
    {
        EnsureRunner();
    }

    static void EnsureRunner()
    {
        if (runner != null)
        {
            return;
        }
        GameObject go = new GameObject("~LeanTween");
        runner = go.AddComponent<LeanTween>();
        DontDestroyOnLoad(go);
    }

    static LTDescr Begin(LTDescr.Kind kind, GameObject gameObject, float time)
    {
        if (gameObject == null && kind != LTDescr.Kind.Value)
        {
            Debug.LogError("LeanTween - a tween was given no GameObject.");
        }
        EnsureRunner();
        LTDescr d = new LTDescr();
        d.kind = kind;
        d.id = ++nextId;
        d.gameObject = gameObject;
        d.time = time;
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        float unscaled = Time.unscaledDeltaTime;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.removed)
            {
                continue;
            }
            // A tween whose object was destroyed ends without completing (a value tween may have
            // no object).
            if (d.gameObject is null ? d.kind != LTDescr.Kind.Value : d.gameObject == null)
            {
                Remove(d);
                continue;
            }
            bool finished;
            try
            {
                finished = d.Update(d.useEstimatedTime ? unscaled : dt);
            }
            catch (Exception e)
            {
                Remove(d);
                Debug.LogError(e.ToString());
                continue;
            }
            if (finished && !d.removed)
            {
                Remove(d);
                try
                {
                    d.CallOnComplete();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }

    void OnDestroy()
    {
        if (runner == this)
        {
            runner = null;
            foreach (LTDescr d in tweens)
            {
                d.removed = true;
            }
            tweens.Clear();
        }
    }

    static void Remove(LTDescr d)
    {
        d.removed = true;
        tweens.Remove(d);
    }

    // ---- Starting tweens ----

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.MoveLocal, gameObject, time);
        d.toV = to;
        return d;
    }

    // Moves along a bezier path (points in sets of four, see LTBezierPath), in local space.
    public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.MoveCurvedLocal, gameObject, time);
        d.path = new LTBezierPath(to);
        return d;
    }

    public static LTDescr moveLocal(GameObject gameObject, LTBezierPath to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.MoveCurvedLocal, gameObject, time);
        d.path = to;
        return d;
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.MoveLocalY, gameObject, time);
        d.toV = new Vector3(0f, to, 0f);
        return d;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.Scale, gameObject, time);
        d.toV = to;
        return d;
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans != null ? rectTrans.gameObject : null, to, time);
    }

    // Turns the object by add degrees around its local axis over time.
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.RotateAroundLocal, gameObject, time);
        d.axis = axis;
        d.toV = new Vector3(add, 0f, 0f);
        return d;
    }

    // Turns the object's local z angle to the given angle, the short way round.
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.RotateZ, gameObject, time);
        d.toV = new Vector3(0f, 0f, to);
        return d;
    }

    // Fades the alpha of the object's UI graphics (its own and its children's), or of its
    // CanvasGroup when it has no graphic.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        // LeanTween's alpha on a GameObject fades the colours of its renderers' materials, while
        // this stub works only on UI Graphics and CanvasGroups.
        LTDescr d = Begin(LTDescr.Kind.Alpha, gameObject, time);
        d.toV = new Vector3(to, 0f, 0f);
        return d;
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return alpha(rectTrans != null ? rectTrans.gameObject : null, to, time);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        // This goes through the same path as alpha, so the group's alpha is tweened only when the
        // object has no Graphic of its own, while LeanTween's alphaCanvas always tweens the
        // CanvasGroup's alpha.
        return alpha(canvasGroup != null ? canvasGroup.gameObject : null, to, time);
    }

    // Tweens the colour of the object's UI graphics (its own and its children's).
    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        return color(rectTrans != null ? rectTrans.gameObject : null, to, time);
    }

    /// <summary>
    /// LeanTween's color on a GameObject tweens its renderer's material colour, while this stub
    /// sets UI Graphics only, so an object without any Graphic keeps its colour.
    /// </summary>
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.Color, gameObject, time);
        d.toColor = to;
        return d;
    }

    // Calls back with a value going from one number to another.
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = Begin(LTDescr.Kind.Value, gameObject, time);
        d.fromV = new Vector3(from, 0f, 0f);
        d.toV = new Vector3(to, 0f, 0f);
        d.onUpdateValue = callOnUpdate;
        return d;
    }

    // ---- Cancelling and asking ----

    // Stops every tween on the object, without calling their completion.
    public static void cancel(GameObject gameObject)
    {
        cancel(gameObject, false);
    }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        if (gameObject is null)
        {
            return;
        }
        foreach (LTDescr d in tweens.ToArray())
        {
            if (ReferenceEquals(d.gameObject, gameObject))
            {
                Remove(d);
                if (callOnComplete)
                {
                    d.CallOnComplete();
                }
            }
        }
    }

    public static void cancel(RectTransform rectTrans)
    {
        if (rectTrans == null)
        {
            return;
        }
        cancel(rectTrans.gameObject, false);
    }

    public static void cancel(int uniqueId)
    {
        cancel(uniqueId, false);
    }

    public static void cancel(int uniqueId, bool callOnComplete)
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.id == uniqueId)
            {
                Remove(d);
                if (callOnComplete)
                {
                    d.CallOnComplete();
                }
            }
        }
    }

    public static void cancelAll()
    {
        foreach (LTDescr d in tweens)
        {
            d.removed = true;
        }
        tweens.Clear();
    }

    public static bool isTweening(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return false;
        }
        foreach (LTDescr d in tweens)
        {
            if (ReferenceEquals(d.gameObject, gameObject))
            {
                return true;
            }
        }
        return false;
    }

    public static bool isTweening(RectTransform rectTrans)
    {
        return rectTrans != null && isTweening(rectTrans.gameObject);
    }

    public static bool isTweening(int uniqueId)
    {
        foreach (LTDescr d in tweens)
        {
            if (d.id == uniqueId)
            {
                return true;
            }
        }
        return false;
    }

    public static LTDescr descr(int uniqueId)
    {
        foreach (LTDescr d in tweens)
        {
            if (d.id == uniqueId)
            {
                return d;
            }
        }
        return null;
    }

    // ---- Values the tweens read and write ----

    internal static float CurrentAlpha(GameObject gameObject)
    {
        Graphic g = gameObject.GetComponent<Graphic>();
        if (g != null)
        {
            return g.color.a;
        }
        CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
        if (group != null)
        {
            return group.alpha;
        }
        return 1f;
    }

    internal static void SetAlpha(GameObject gameObject, float a)
    {
        if (gameObject.GetComponent<Graphic>() == null)
        {
            CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
            if (group != null)
            {
                group.alpha = a;
                return;
            }
        }
        foreach (Graphic g in gameObject.GetComponentsInChildren<Graphic>(true))
        {
            Color c = g.color;
            c.a = a;
            g.color = c;
        }
    }

    internal static Color CurrentColor(GameObject gameObject)
    {
        Graphic g = gameObject.GetComponent<Graphic>();
        return g != null ? g.color : Color.white;
    }

    internal static void SetColor(GameObject gameObject, Color c)
    {
        foreach (Graphic g in gameObject.GetComponentsInChildren<Graphic>(true))
        {
            g.color = c;
        }
    }

    // The ease curves shape the ratio; the rarer kinds run linear.
    internal static float EaseValue(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                float u = t - 1f;
                return u * u * u + 1f;
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case LeanTweenType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine:
                return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case LeanTweenType.easeInExpo:
                return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutBack:
                float s = 1.70158f;
                float v = t - 1f;
                return v * v * ((s + 1f) * v + s) + 1f;
            case LeanTweenType.easeInBack:
                float k = 1.70158f;
                return t * t * ((k + 1f) * t - k);
            // Ease types that are not listed, such as the quart, quint, bounce and elastic eases,
            // run linear in this stub, while LeanTween shapes them with their own curves.
            default:
                return t;
        }
    }
}
