/*
 * A dialog button that ignores submits for 30 frames after each enable, then fires a click event,
 * or a hold event on held submit.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


#pragma warning disable CS0618, CS0612
#pragma warning restore CS0612 // Type or member is obsolete
#pragma warning restore CS0618 // Type or member is obsolete

public class ModalDialogButton : BasicButtonBase
{
    [Header("Modal Dialog Button Vars")]
    public bool m_seperateClickEventByControllerType;

    [SerializeField]
    private UnityEvent OnClickEvent;
    [SerializeField]
    private UnityEvent OnControllerClickEvent;

    [SerializeField]
    private UnityEvent OnHoldEvent;

    /// <summary>
    /// Counts down once per Update; while above zero, OnSubmit returns early.
    /// </summary>
    private int m_waitFramesBeforeInput;

    protected override void Start()
    {
        base.Start();
        m_overrideModalDialog = true;
        pollAction = true;
    }

    public override void Update()
    {
        if (m_waitFramesBeforeInput > 0)
        {
            m_waitFramesBeforeInput--;
        }

        base.Update();
    }

    protected override void OnEnable()
    {
        // Reset on every enable, so each showing starts a fresh 30-frame delay.
        m_waitFramesBeforeInput = 30;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void OnSubmit()
    {
        if (m_waitFramesBeforeInput > 0)
        {
            return;
        }

        UnityEvent eventToFire = null;

        if (m_seperateClickEventByControllerType)
        {
            // A last controller type of zero is treated like the mouse and fires the ordinary
            // click event.
            if (lastControllerType == ControllerType.Mouse || lastControllerType == 0)
            {
                eventToFire = OnClickEvent;
            }
            else
            {
                eventToFire = OnControllerClickEvent;
            }
        }
        else
        {
            eventToFire = OnClickEvent;
        }

        // Null-conditional invoke skips an unset event, and the base submit still runs.
        eventToFire?.Invoke();

        base.OnSubmit();
    }
    public override void OnHoldSubmit()
    {
        OnHoldEvent?.Invoke();
        base.OnHoldSubmit();
    }
}
