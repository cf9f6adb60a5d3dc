// Stand-in for LeanTween's LeanTween class (the package is not here): starts tweens and, as a hidden component on a
// DontDestroyOnLoad object made on first use, advances them every frame by Time.deltaTime and calls their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    private static LeanTween s_runner;

    // Makes the hidden object that drives the tweens, again if a scene change or a reset removed it.
    private static void EnsureRunner()
    {
        if (s_runner != null)
            return;
        var go = new GameObject("~LeanTween");
        go.hideFlags = HideFlags.HideAndDontSave;
        DontDestroyOnLoad(go);
        s_runner = go.AddComponent<LeanTween>();
    }

    private static LTDescr Add(LTDescr descr)
    {
        EnsureRunner();
        s_tweens.Add(descr);
        return descr;
    }

    private void Update()
    {
        if (s_runner != this)
            return;
        float dt = Time.deltaTime;
        // A copy, because callbacks may start or cancel tweens.
        LTDescr[] running = s_tweens.ToArray();
        foreach (LTDescr tween in running)
        {
            if (!tween.toggle)
                continue;
            if (!tween.TargetAlive())
            {
                Remove(tween);
                continue;
            }
            bool done = tween.Step(dt);
            if (done && tween.toggle)
            {
                Remove(tween);
                if (tween.onComplete != null)
                    tween.onComplete();
            }
        }
    }

    // The driver only goes when everything is torn down (a reset of the engine stand-in); its tweens go with it.
    private void OnDestroy()
    {
        if (s_runner != this)
            return;
        foreach (LTDescr tween in s_tweens)
            tween.toggle = false;
        s_tweens.Clear();
        s_runner = null;
    }

    private static void Remove(LTDescr tween)
    {
        tween.toggle = false;
        s_tweens.Remove(tween);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        var d = new LTDescr(LTDescr.TweenAction.AlphaCanvas, canvasGroup != null ? canvasGroup.gameObject : null, time);
        d.component = canvasGroup;
        d.to = new Vector3(to, 0f, 0f);
        return Add(d);
    }

    // Fades the UI graphic (Image, Text …) on the element.
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        var d = Make(LTDescr.TweenAction.CanvasAlpha, rectTrans != null ? rectTrans.gameObject : null, new Vector3(to, 0f, 0f), time);
        d.component = rectTrans != null ? rectTrans.GetComponent<UnityEngine.UI.Graphic>() : null;
        return Add(d);
    }

    // Calls the callback once the time is over.
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        var d = new LTDescr(LTDescr.TweenAction.Callback, null, delayTime);
        d.onComplete = callback;
        return Add(d);
    }

    // Runs a number from one value to another, handing each step to setOnUpdate.
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var d = new LTDescr(LTDescr.TweenAction.Value, gameObject, time);
        d.from = new Vector3(from, 0f, 0f);
        d.to = new Vector3(to, 0f, 0f);
        return Add(d);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(Make(LTDescr.TweenAction.Move, gameObject, to, time));
    }

    // Moves the anchored position of a UI element.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        var d = Make(LTDescr.TweenAction.CanvasMove, rectTrans != null ? rectTrans.gameObject : null, to, time);
        d.component = rectTrans;
        return Add(d);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(Make(LTDescr.TweenAction.MoveLocal, gameObject, to, time));
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        return Add(Make(LTDescr.TweenAction.MoveY, gameObject, new Vector3(to, 0f, 0f), time));
    }

    // Moves the anchored y of a UI element.
    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        var d = Make(LTDescr.TweenAction.CanvasMoveY, rectTrans != null ? rectTrans.gameObject : null, new Vector3(to, 0f, 0f), time);
        d.component = rectTrans;
        return Add(d);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return Add(Make(LTDescr.TweenAction.MoveLocalY, gameObject, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(Make(LTDescr.TweenAction.Scale, gameObject, to, time));
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        return Add(Make(LTDescr.TweenAction.ScaleX, gameObject, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr scaleZ(GameObject gameObject, float to, float time)
    {
        return Add(Make(LTDescr.TweenAction.ScaleZ, gameObject, new Vector3(to, 0f, 0f), time));
    }

    // Tweens the size (sizeDelta) of a UI element.
    public static LTDescr size(RectTransform rectTrans, Vector2 to, float time)
    {
        var d = Make(LTDescr.TweenAction.CanvasSize, rectTrans != null ? rectTrans.gameObject : null, new Vector3(to.x, to.y, 0f), time);
        d.component = rectTrans;
        return Add(d);
    }

    // Tweens the world Euler angles to the given ones, the short way round.
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Add(Make(LTDescr.TweenAction.Rotate, gameObject, to, time));
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(Make(LTDescr.TweenAction.RotateLocal, gameObject, to, time));
    }

    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        return Add(Make(LTDescr.TweenAction.RotateX, gameObject, new Vector3(to, 0f, 0f), time));
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        return Add(Make(LTDescr.TweenAction.RotateZ, gameObject, new Vector3(to, 0f, 0f), time));
    }

    // Turns the object by the given degrees about a world axis.
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var d = Make(LTDescr.TweenAction.RotateAround, gameObject, new Vector3(add, 0f, 0f), time);
        d.axis = axis;
        return Add(d);
    }

    // Turns the object by the given degrees about one of its own axes.
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var d = Make(LTDescr.TweenAction.RotateAroundLocal, gameObject, new Vector3(add, 0f, 0f), time);
        d.axis = axis;
        return Add(d);
    }

    // Stops every tween of the object, without their completion callbacks.
    public static void cancel(GameObject gameObject)
    {
        cancel(gameObject, false);
    }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        if (gameObject == null)
            return;
        foreach (LTDescr tween in s_tweens.ToArray())
        {
            if (tween.toggle && tween.trans == gameObject)
            {
                Remove(tween);
                if (callOnComplete && tween.onComplete != null)
                    tween.onComplete();
            }
        }
    }

    // Stops the tween with this id, if it still runs.
    public static void cancel(int uniqueId)
    {
        foreach (LTDescr tween in s_tweens.ToArray())
        {
            if (tween.uniqueId == uniqueId)
                Remove(tween);
        }
    }

    private static LTDescr Make(LTDescr.TweenAction action, GameObject gameObject, Vector3 to, float time)
    {
        var d = new LTDescr(action, gameObject, time);
        d.to = to;
        return d;
    }
}
