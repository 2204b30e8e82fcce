// Stand-ins for the NGUI widget kit's UI2DSprite, UILabel, UIPanel, UICamera, UIRoot, BetterList
// and NGUITools: the values are kept, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UI2DSprite : MonoBehaviour
{
    public Color color = Color.white;
    public float fillAmount = 1f;
}

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UIPanel : MonoBehaviour
{
    public void Refresh()
    {
    }
}

/// <summary>
/// list holds the enabled UI cameras.
/// </summary>
public class UICamera : MonoBehaviour
{
    public static BetterList<UICamera> list = new BetterList<UICamera>();

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
}

public class BetterList<T>
{
    List<T> m_Items = new List<T>();

    public void Add(T item)
    {
        m_Items.Add(item);
    }

    public void Remove(T item)
    {
        m_Items.Remove(item);
    }

    public T[] ToArray()
    {
        return m_Items.ToArray();
    }
}

public static class NGUITools
{
    public static Vector2 screenSize
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    /// <summary>
    /// The nearest component of that type on the object or its parents.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
