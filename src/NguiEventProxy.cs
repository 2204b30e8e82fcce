/*
 * Relays NGUI event messages arriving on this GameObject to a method of the Target GameObject,
 * named per event in the inspector. Each handler returns early when its method name is empty, so
 * only the configured events are forwarded. Handlers that receive an argument pass it on unchanged
 * as the single SendMessage parameter.
 */
using UnityEngine;

public class NguiEventProxy : MonoBehaviour
{
	/// <summary>
	/// Must be set whenever any method name is filled in, since every handler dereferences it
	/// without a check.
	/// </summary>
	public GameObject Target;
	public string OnClickMethod;
	public string OnDoubleClickMethod;
	public string OnHoverMethod;
	public string OnPressMethod;
	public string OnSelectMethod;
	public string OnDragMethod;
	public string OnDropMethod;
	public string OnInputMethod;
	public string OnTooltipMethod;
	public string OnScrollMethod;
	public string OnKeyMethod;

    void
    OnClick()
    {
        if (string.IsNullOrEmpty(OnClickMethod))
        {
            return;
        }

        // SendMessage with the default options calls the named method on every MonoBehaviour on
        // Target that has one, and logs an error when none does.
        Target.SendMessage(OnClickMethod);
    }

    void
    OnDoubleClick()
    {
        if (string.IsNullOrEmpty(OnDoubleClickMethod))
        {
            return;
        }

        Target.SendMessage(OnDoubleClickMethod);
    }

    void
    OnHover(bool isOver)
    {
        if (string.IsNullOrEmpty(OnHoverMethod))
        {
            return;
        }

        // isOver is forwarded as-is, so the target method must take a single bool.
        Target.SendMessage(OnHoverMethod, isOver);
    }

    void
    OnPress(bool pressed)
    {
        if (string.IsNullOrEmpty(OnPressMethod))
        {
            return;
        }

        Target.SendMessage(OnPressMethod, pressed);
    }

    void
    OnSelect(bool selected)
    {
        if (string.IsNullOrEmpty(OnSelectMethod))
        {
            return;
        }

        Target.SendMessage(OnSelectMethod, selected);
    }

    void
    OnDrag(Vector2 delta)
    {
        if (string.IsNullOrEmpty(OnDragMethod))
        {
            return;
        }

        Target.SendMessage(OnDragMethod, delta);
    }

    void
    OnDrop(GameObject drag)
    {
        if (string.IsNullOrEmpty(OnDropMethod))
        {
            return;
        }

        Target.SendMessage(OnDropMethod, drag);
    }

    void
    OnInput(string text)
    {
        if (string.IsNullOrEmpty(OnInputMethod))
        {
            return;
        }

        Target.SendMessage(OnInputMethod, text);
    }

    void
    OnTooltip(bool show)
    {
        if (string.IsNullOrEmpty(OnTooltipMethod))
        {
            return;
        }

        Target.SendMessage(OnTooltipMethod, show);
    }

    void
    OnScroll(float delta)
    {
        if (string.IsNullOrEmpty(OnScrollMethod))
        {
            return;
        }

        Target.SendMessage(OnScrollMethod, delta);
    }

    void
    OnKey(KeyCode key)
    {
        if (string.IsNullOrEmpty(OnKeyMethod))
        {
            return;
        }

        // The KeyCode is boxed into the message, so the receiving method takes a KeyCode
        // parameter.
        Target.SendMessage(OnKeyMethod, key);
    }
}
