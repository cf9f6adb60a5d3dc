// Stand-in for LeanTween's extension methods on GameObject and Transform (the package is not here); each hands on to LeanTween.
using UnityEngine;

public static class LeanTweenExt
{
    public static LTDescr LeanAlpha(this RectTransform rectTransform, float to, float time)
    {
        return LeanTween.alpha(rectTransform, to, time);
    }

    public static void LeanCancel(this Transform transform)
    {
        LeanTween.cancel(transform.gameObject);
    }

    public static LTDescr LeanMoveLocal(this GameObject gameObject, Vector3 to, float time)
    {
        return LeanTween.moveLocal(gameObject, to, time);
    }

    public static LTDescr LeanMoveLocalY(this Transform transform, float to, float time)
    {
        return LeanTween.moveLocalY(transform.gameObject, to, time);
    }

    public static LTDescr LeanMoveY(this Transform transform, float to, float time)
    {
        return LeanTween.moveY(transform.gameObject, to, time);
    }

    public static LTDescr LeanRotateAroundLocal(this GameObject gameObject, Vector3 axis, float add, float time)
    {
        return LeanTween.rotateAroundLocal(gameObject, axis, add, time);
    }

    public static LTDescr LeanRotateAroundLocal(this Transform transform, Vector3 axis, float add, float time)
    {
        return LeanTween.rotateAroundLocal(transform.gameObject, axis, add, time);
    }

    public static LTDescr LeanRotateX(this Transform transform, float to, float time)
    {
        return LeanTween.rotateX(transform.gameObject, to, time);
    }

    public static LTDescr LeanRotateZ(this Transform transform, float to, float time)
    {
        return LeanTween.rotateZ(transform.gameObject, to, time);
    }

    public static LTDescr LeanScale(this Transform transform, Vector3 to, float time)
    {
        return LeanTween.scale(transform.gameObject, to, time);
    }

    public static LTDescr LeanScaleX(this Transform transform, float to, float time)
    {
        return LeanTween.scaleX(transform.gameObject, to, time);
    }

    public static LTDescr LeanScaleZ(this Transform transform, float to, float time)
    {
        return LeanTween.scaleZ(transform.gameObject, to, time);
    }

    public static LTDescr LeanSize(this RectTransform rectTransform, Vector2 to, float time)
    {
        return LeanTween.size(rectTransform, to, time);
    }
}
