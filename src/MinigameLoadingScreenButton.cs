/*
 * A loading-screen button whose submit passes its configured event to the minigame load screen,
 * then lets the base class finish the submit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

#pragma warning disable CS0618, CS0612
#pragma warning restore CS0612 // Type or member is obsolete
#pragma warning restore CS0618 // Type or member is obsolete

public class MinigameLoadingScreenButton : BasicButtonBase
{
    [Header("Basic Button Vars")]
    public MinigameLoadingScreenButtonEvent OnClickEvent;

    GameObject ui_canvas;

    protected override void Start()
    {
        base.Start();
    }

    public override void OnSubmit()
    {
        // The load screen handles the event before the base submit runs.
        GameManager.UIController.MinigameLoadScreen.DoButtonEvent(OnClickEvent);
        base.OnSubmit();
    }

    public override void Update()
    {
        base.Update();
    }

}
