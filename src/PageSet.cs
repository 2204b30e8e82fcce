using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pages under this object, and the stack of the pages shown. A covered page stays active when
/// it is marked StayActiveInStack or the page over it is a dialog; otherwise it is deactivated
/// until it is uncovered.
/// </summary>
public class PageSet : MonoBehaviour
{
    List<Page> m_Stack = new List<Page>();
    bool m_InputEnabled = true;

    /// <summary>
    /// Gives every page its PageSet and leaves the pages inactive.
    /// </summary>
    public void Init()
    {
        foreach (Page page in GetComponentsInChildren<Page>(true))
        {
            page.PageSet = this;
            page.gameObject.SetActive(false);
        }
    }

    public Page CurrentPage
    {
        get
        {
            return m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1] : null;
        }
    }

    public T GetPage<T>()
    {
        foreach (Page page in GetComponentsInChildren<Page>(true))
        {
            if (page is T)
            {
                return (T)(object)page;
            }
        }
        return default(T);
    }

    /// <summary>
    /// Finds a page by its object's name, or null when there is none.
    /// </summary>
    public Page GetPage(string name)
    {
        foreach (Page page in GetComponentsInChildren<Page>(true))
        {
            if (page.name == name)
            {
                return page;
            }
        }
        return null;
    }

    /// <summary>
    /// A page already in the stack is not pushed again.
    /// </summary>
    public void Push(Page page)
    {
        if (m_Stack.Contains(page))
        {
            return;
        }

        Page covered = CurrentPage;
        m_Stack.Add(page);
        page.gameObject.SetActive(true);
        if (covered != null && !covered.StayActiveInStack && !page.AsDialog)
        {
            covered.gameObject.SetActive(false);
        }
        page.Show();
    }

    public void PushDialog(Page page)
    {
        if (m_Stack.Contains(page))
        {
            return;
        }

        page.AsDialog = true;
        Push(page);
    }

    /// <summary>
    /// Hides and deactivates the top page, and makes the one below active again.
    /// </summary>
    public void Pop()
    {
        Page page = CurrentPage;
        if (page == null)
        {
            return;
        }

        m_Stack.RemoveAt(m_Stack.Count - 1);
        page.Hide();
        page.gameObject.SetActive(false);
        page.AsDialog = false;

        if (CurrentPage != null)
        {
            CurrentPage.gameObject.SetActive(true);
        }
    }

    public void PopAll()
    {
        while (m_Stack.Count > 0)
        {
            Pop();
        }
    }

    public bool InputEnabled
    {
        get
        {
            return m_InputEnabled;
        }
        set
        {
            m_InputEnabled = value;
            foreach (Page page in GetComponentsInChildren<Page>(true))
            {
                page.EnableInput = value;
            }
        }
    }
}
