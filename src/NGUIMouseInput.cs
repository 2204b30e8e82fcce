/*
 * Passes every call straight to Unity's Input mouse API, so it behaves exactly like the mouse.
 */
using UnityEngine;

public class NGUIMouseInput : NGUICustomInput
{
    public override Vector3 mousePosition
    {
        get
        {
            return Input.mousePosition;
        }
    }

    public override bool GetMouseButton(int button)
    {
        return Input.GetMouseButton(button);
    }

    public override bool GetMouseButtonDown(int button)
    {
        return Input.GetMouseButtonDown(button);
    }

    public override bool GetMouseButtonUp(int button)
    {
        return Input.GetMouseButtonUp(button);
    }

    /// <summary>
    /// There is nothing to prepare, because each call reads Input live.
    /// </summary>
    public override void PrepareInput()
    {
    }
}
