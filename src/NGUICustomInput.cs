/*
 * Abstract input source mirroring Unity's mouse calls, so subclasses can replace the mouse;
 * PrepareInput refreshes the state.
 */
using UnityEngine;

public abstract class NGUICustomInput : MonoBehaviour
{
    public abstract Vector3 mousePosition { get; }
    public abstract bool GetMouseButton(int button);
    public abstract bool GetMouseButtonDown(int button);
    public abstract bool GetMouseButtonUp(int button);
    public abstract void PrepareInput();
}
