/*
 * Returns a full-screen rectangle in pixels, starting at the origin.
 */
using UnityEngine;

public static class GameViewHelper {
    public static Rect GetRect() {
        return new Rect(0, 0, Screen.width, Screen.height);
    }
}
