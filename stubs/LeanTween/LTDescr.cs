// Stand-in for LeanTween's LTDescr (the package is not here): one running tween, set up by chained calls and advanced each frame by LeanTween.
using System;
using UnityEngine;

public partial class LTDescr
{
    internal enum TweenAction
    {
        Callback, Value, AlphaCanvas, CanvasAlpha,
        Move, MoveLocal, MoveY, MoveLocalY, CanvasMove, CanvasMoveY,
        Scale, ScaleX, ScaleZ, CanvasSize,
        Rotate, RotateLocal, RotateX, RotateZ, RotateAround, RotateAroundLocal,
    }

    private static int s_nextId;

    internal TweenAction action;
    internal GameObject trans;          // the object the tween belongs to (null for delayed calls)
    internal Component component;       // the CanvasGroup or RectTransform it works on, where it is not the transform
    internal Vector3 from;
    internal Vector3 to;
    internal Vector3 axis;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool hasInitiated;
    internal bool toggle = true;        // false once finished or cancelled
    internal LeanTweenType easeType = LeanTweenType.linear;
    internal LeanTweenType loopType = LeanTweenType.once;
    internal int loopCount;
    internal Quaternion origRotation;
    internal Action onComplete;
    internal Action<float> onUpdateFloat;

    internal LTDescr(TweenAction action, GameObject target, float time)
    {
        // Ids here simply count up from 1; LeanTween packs the tween's slot and a reuse counter
        // into its ids.
        uniqueId = ++s_nextId;
        this.action = action;
        trans = target;
        this.time = time;
    }

    // The id that LeanTween.cancel(int) takes.
    public int uniqueId { get; private set; }

    public LTDescr setEase(LeanTweenType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public LTDescr setEaseOutQuad() { return setEase(LeanTweenType.easeOutQuad); }
    public LTDescr setEaseInQuad() { return setEase(LeanTweenType.easeInQuad); }
    public LTDescr setEaseInQuart() { return setEase(LeanTweenType.easeInQuart); }
    public LTDescr setEaseOutQuart() { return setEase(LeanTweenType.easeOutQuart); }
    public LTDescr setEaseOutSine() { return setEase(LeanTweenType.easeOutSine); }
    public LTDescr setEaseInOutSine() { return setEase(LeanTweenType.easeInOutSine); }
    public LTDescr setEaseOutCirc() { return setEase(LeanTweenType.easeOutCirc); }
    public LTDescr setEaseShake() { return setEase(LeanTweenType.easeShake); }
    public LTDescr setEasePunch() { return setEase(LeanTweenType.punch); }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    // A negative count repeats until cancelled; a count of n plays the tween n times.
    public LTDescr setLoopCount(int loopCount)
    {
        this.loopCount = loopCount;
        if (loopType == LeanTweenType.once && (loopCount < 0 || loopCount > 1))
            loopType = LeanTweenType.clamp;
        return this;
    }

    public LTDescr setRepeat(int repeat)
    {
        return setLoopCount(repeat);
    }

    public LTDescr setLoopClamp()
    {
        loopType = LeanTweenType.clamp;
        if (loopCount == 0)
            loopCount = -1;
        return this;
    }

    // Changes the target of a running tween (for a rotation around an axis, x holds the degrees).
    public LTDescr setTo(Vector3 to)
    {
        this.to = to;
        return this;
    }

    // Reads the start value when the delay is over, as the tween begins.
    internal void Init()
    {
        hasInitiated = true;
        Transform t = trans != null ? trans.transform : null;
        switch (action)
        {
            case TweenAction.AlphaCanvas:
                from = new Vector3(((CanvasGroup)component).alpha, 0f, 0f);
                break;
            case TweenAction.CanvasAlpha:
            {
                var graphic = component as UnityEngine.UI.Graphic;
                from = new Vector3(graphic != null ? graphic.color.a : 1f, 0f, 0f);
                break;
            }
            case TweenAction.Move:
                from = t.position;
                break;
            case TweenAction.MoveLocal:
                from = t.localPosition;
                break;
            case TweenAction.MoveY:
                from = new Vector3(t.position.y, 0f, 0f);
                break;
            case TweenAction.MoveLocalY:
                from = new Vector3(t.localPosition.y, 0f, 0f);
                break;
            case TweenAction.CanvasMove:
            {
                var rect = (RectTransform)component;
                from = new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, rect.localPosition.z);
                break;
            }
            case TweenAction.CanvasMoveY:
                from = new Vector3(((RectTransform)component).anchoredPosition.y, 0f, 0f);
                break;
            case TweenAction.Scale:
                from = t.localScale;
                break;
            case TweenAction.ScaleX:
                from = new Vector3(t.localScale.x, 0f, 0f);
                break;
            case TweenAction.ScaleZ:
                from = new Vector3(t.localScale.z, 0f, 0f);
                break;
            case TweenAction.CanvasSize:
            {
                Vector2 size = ((RectTransform)component).sizeDelta;
                from = new Vector3(size.x, size.y, 0f);
                break;
            }
            case TweenAction.Rotate:
                from = t.eulerAngles;
                to = ClosestAngles(from, to);
                break;
            case TweenAction.RotateLocal:
                from = t.localEulerAngles;
                to = ClosestAngles(from, to);
                break;
            case TweenAction.RotateX:
                from = new Vector3(t.eulerAngles.x, 0f, 0f);
                to = new Vector3(ClosestAngle(from.x, to.x), 0f, 0f);
                break;
            case TweenAction.RotateZ:
                from = new Vector3(t.eulerAngles.z, 0f, 0f);
                to = new Vector3(ClosestAngle(from.x, to.x), 0f, 0f);
                break;
            case TweenAction.RotateAround:
                origRotation = t.rotation;
                from = Vector3.zero;
                break;
            case TweenAction.RotateAroundLocal:
                origRotation = t.localRotation;
                from = Vector3.zero;
                break;
        }
    }

    // True while the objects the tween works on are alive.
    internal bool TargetAlive()
    {
        switch (action)
        {
            case TweenAction.Callback:
                return true;
            case TweenAction.AlphaCanvas:
            case TweenAction.CanvasMove:
            case TweenAction.CanvasMoveY:
            case TweenAction.CanvasSize:
                return component != null;
            default:
                return trans != null;
        }
    }

    // Puts the value at the given ratio (0..1 of one play) on the target.
    internal void Apply(float ratio)
    {
        float e = LeanTweenEasing.Evaluate(easeType, ratio);
        Vector3 v = from + (to - from) * e;
        Transform t = trans != null ? trans.transform : null;
        switch (action)
        {
            case TweenAction.Callback:
                break;
            case TweenAction.Value:
                break;
            case TweenAction.AlphaCanvas:
                ((CanvasGroup)component).alpha = v.x;
                break;
            case TweenAction.CanvasAlpha:
            {
                var graphic = component as UnityEngine.UI.Graphic;
                if (graphic != null)
                {
                    Color c = graphic.color;
                    c.a = v.x;
                    graphic.color = c;
                }
                break;
            }
            case TweenAction.Move:
                t.position = v;
                break;
            case TweenAction.MoveLocal:
                t.localPosition = v;
                break;
            case TweenAction.MoveY:
            {
                Vector3 p = t.position;
                t.position = new Vector3(p.x, v.x, p.z);
                break;
            }
            case TweenAction.MoveLocalY:
            {
                Vector3 p = t.localPosition;
                t.localPosition = new Vector3(p.x, v.x, p.z);
                break;
            }
            case TweenAction.CanvasMove:
            {
                var rect = (RectTransform)component;
                rect.anchoredPosition = new Vector2(v.x, v.y);
                Vector3 p = rect.localPosition;
                rect.localPosition = new Vector3(p.x, p.y, v.z);
                break;
            }
            case TweenAction.CanvasMoveY:
            {
                var rect = (RectTransform)component;
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, v.x);
                break;
            }
            case TweenAction.Scale:
                t.localScale = v;
                break;
            case TweenAction.ScaleX:
            {
                Vector3 s = t.localScale;
                t.localScale = new Vector3(v.x, s.y, s.z);
                break;
            }
            case TweenAction.ScaleZ:
            {
                Vector3 s = t.localScale;
                t.localScale = new Vector3(s.x, s.y, v.x);
                break;
            }
            case TweenAction.CanvasSize:
                ((RectTransform)component).sizeDelta = new Vector2(v.x, v.y);
                break;
            case TweenAction.Rotate:
                t.eulerAngles = v;
                break;
            case TweenAction.RotateLocal:
                t.localEulerAngles = v;
                break;
            case TweenAction.RotateX:
            {
                Vector3 r = t.eulerAngles;
                t.eulerAngles = new Vector3(v.x, r.y, r.z);
                break;
            }
            case TweenAction.RotateZ:
            {
                Vector3 r = t.eulerAngles;
                t.eulerAngles = new Vector3(r.x, r.y, v.x);
                break;
            }
            case TweenAction.RotateAround:
                t.rotation = Quaternion.AngleAxis(v.x, axis) * origRotation;
                break;
            case TweenAction.RotateAroundLocal:
                t.localRotation = origRotation * Quaternion.AngleAxis(v.x, axis);
                break;
        }

        if (onUpdateFloat != null)
            onUpdateFloat(v.x);
    }

    // Advances by dt seconds. Returns true when the tween has played out.
    internal bool Step(float dt)
    {
        if (!hasInitiated)
        {
            delay -= dt;
            if (delay > 0f)
                return false;
            dt = -delay;
            delay = 0f;
            Init();
        }

        passed += dt;
        float ratio = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        Apply(ratio);
        if (time > 0f && passed < time)
            return false;

        // One play is over.
        if (loopType == LeanTweenType.once || loopCount == 1)
            return true;
        if (loopCount > 1)
            loopCount--;
        passed = time > 0f ? passed - time : 0f;
        if (passed > time)
            passed = 0f;
        if (loopType == LeanTweenType.pingPong)
        {
            Vector3 swap = from;
            from = to;
            to = swap;
        }
        return false;
    }

    private static Vector3 ClosestAngles(Vector3 from, Vector3 to)
    {
        return new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
    }

    // The target angle moved by whole turns so that the tween takes the short way round.
    private static float ClosestAngle(float from, float to)
    {
        float diff = to - from;
        while (diff > 180f) { to -= 360f; diff -= 360f; }
        while (diff < -180f) { to += 360f; diff += 360f; }
        return to;
    }
}
