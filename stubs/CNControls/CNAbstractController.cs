// Stand-in for CN Controls' controller base (the on-screen joystick, a touch device): a host touches, moves and lifts the finger by calling Touch, Move and Lift.
using System;
using UnityEngine;

public abstract class CNAbstractController : MonoBehaviour
{
    public event Action<CNAbstractController> FingerTouchedEvent;
    public event Action<Vector3, CNAbstractController> ControllerMovedEvent;
    public event Action<CNAbstractController> FingerLiftedEvent;

    private Vector2 axis;

    public float GetAxis(string axisName)
    {
        if (axisName == "Horizontal") return axis.x;
        if (axisName == "Vertical") return axis.y;
        return 0f;
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        axis = Vector2.zero;
        enabled = false;
    }

    /// <summary>Host: a finger goes down on the stick (ignored while the stick is off).</summary>
    public void Touch()
    {
        if (!isActiveAndEnabled) return;
        if (FingerTouchedEvent != null) FingerTouchedEvent(this);
    }

    /// <summary>Host: the finger tilts the stick to the given axes.</summary>
    public void Move(Vector2 input)
    {
        if (!isActiveAndEnabled) return;
        axis = input;
        if (ControllerMovedEvent != null) ControllerMovedEvent(new Vector3(input.x, input.y, 0f), this);
    }

    /// <summary>Host: the finger leaves the stick, which springs back to the centre.</summary>
    public void Lift()
    {
        if (!isActiveAndEnabled) return;
        axis = Vector2.zero;
        if (FingerLiftedEvent != null) FingerLiftedEvent(this);
    }
}
