/*
 * Feeds pointer input from the hand tracker in CylavelRealSense, and falls back to the real mouse
 * while the tracker is not valid. The pointer does not move freely: it snaps to the center of one
 * visible CylavelButton chosen by the hand's world X, and a closed fist stands in for mouse button
 * 0. PrepareInput must run to update mousePosition, while a coroutine refreshes the fist flags
 * once per frame.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class NGUIRealSenseInput : NGUICustomInput
{
    Vector3     m_Position;
    bool        m_GestureFist;
    bool        m_GestureFistDown;
    bool        m_GestureFistUp;

    void
    Start()
    {
        // Started by name, so the loop keeps running as long as the component does.
        StartCoroutine("Co_TrackGestureFist");
    }

    public override Vector3 mousePosition
    {
        get
        {
            return m_Position;
        }
    }

    public override bool GetMouseButton(int button)
    {
        if (CylavelRealSense.Instance.IsValid)
        {
            return (button == 0) ? m_GestureFist : false;
        }
        else
        {
            return Input.GetMouseButton(button);
        }
    }

    public override bool GetMouseButtonDown(int button)
    {
        if (CylavelRealSense.Instance.IsValid)
        {
            return (button == 0) ? m_GestureFistDown : false;
        }
        else
        {
            return Input.GetMouseButtonDown(button);
        }
    }

    public override bool GetMouseButtonUp(int button)
    {
        if (CylavelRealSense.Instance.IsValid)
        {
            return (button == 0) ? m_GestureFistUp : true;
        }
        else
        {
            return Input.GetMouseButtonUp(button);
        }
    }

    public override void PrepareInput()
    {
        if (CylavelRealSense.Instance.IsValid == false)
        {
            m_Position = Input.mousePosition;
        }
        else
        {
            Vector3 pos = CylavelRealSense.Instance.HandWorldPosition;
            // Outside this vertical band the pointer is parked at screen (0, 0) and no button is
            // chosen.
            if (pos.y < -0.6f || pos.y > 0.6f)
            {
                m_Position.x = 0.0f;
                m_Position.y = 0.0f;
                return;
            }

            // Collects the active CylavelButtons under every UICamera and orders them by local X,
            // so the list runs left to right.
            CylavelButton[] buttons = UICamera.list.ToArray().SelectMany(c => c.transform.GetComponentsInChildren<CylavelButton>()).Where(b => b.gameObject.activeInHierarchy).OrderBy(b => b.transform.localPosition.x).ToArray();
            if (buttons.Length > 0)
            {
                Int32 iActiveButton = 0;
                // The -1..1 X range is split into equal slots, one per button. Example: 4 buttons
                // give a width of 0.5, and X = 0.2 falls in slot 2 because -1 + 0.5*2 = 0 <= 0.2
                // <= 0.5.
                float buttonWidth = 2.0f / buttons.Length;
                for (iActiveButton = 0; iActiveButton < buttons.Length; ++iActiveButton)
                {
                    if (pos.x >= -1.0f + buttonWidth * iActiveButton && pos.x <= -1.0f + buttonWidth * (iActiveButton + 1))
                    {
                        break;
                    }
                }
                // An X outside -1..1 runs the loop off the end and is clamped to the nearest end
                // button.
                if (iActiveButton >= buttons.Length)
                {
                    iActiveButton = (pos.x < -1.0f) ? 0 : iActiveButton - 1;
                }

                CylavelButton button = buttons[iActiveButton]; 
                UIRoot root = NGUITools.FindInParents<UIRoot>(button.gameObject);
                UICamera camera = NGUITools.FindInParents<UICamera>(button.gameObject);
                Vector2 screenSize = NGUITools.screenSize;
                // The collider center is moved into the camera's local space, shifted by half the
                // root's manual size and scaled to pixels. A center at local X 0 therefore maps to
                // half the screen width.
                Vector3 localPos = camera.transform.worldToLocalMatrix.MultiplyPoint3x4(button.GetComponent<Collider>().bounds.center);
                m_Position.x = (screenSize.x * ((localPos.x + (root.manualWidth / 2.0f)) / root.manualWidth));
                m_Position.y = (screenSize.y * ((localPos.y + (root.manualHeight / 2.0f)) / root.manualHeight));

                Debug.Log(string.Format("Input:  {0} {1} {2}", button.gameObject.name, localPos, m_Position));
            }
        }
    }

    IEnumerator
    Co_TrackGestureFist()
    {
        while (true)
        {
            // A closed fist holds mouse button 0.
            if (CylavelRealSense.Instance.IsValid && CylavelRealSense.Instance.GestureFist)
            {
                if (!m_GestureFist)
                {
                    Debug.Log("Fist Down");
                }
                // Down is true only on the first frame the fist is seen.
                m_GestureFistDown = !m_GestureFist;
                m_GestureFistUp = false;
                m_GestureFist = true;
            }
            else
            {
                // Up is true only on the first frame after the fist is released.
                m_GestureFistUp = m_GestureFist;
                m_GestureFist = false;
                m_GestureFistDown = false;
            }
            yield return null;
        }
    }
}
