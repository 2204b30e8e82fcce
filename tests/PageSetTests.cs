/*
 * Builds a PageSet with pages of its own and checks how pushing, popping and covering work, and
 * when page transitions end. Pages are added as children of the set with a CanvasGroup before
 * Init. Hidden and transition-end events are recorded in lists to check their order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The page stack and page transitions, on pages of a small scene of their own.
/// </summary>
public class PageSetTests : SceneTest
{
    PageSet m_Set;

    T AddPage<T>(string name) where T : Page
    {
        GameObject go = Make(name, m_Set.transform);
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<T>();
    }

    void MakeSet()
    {
        m_Set = Make("PageSet").AddComponent<PageSet>();
    }

    [Fact]
    public void CoveredPagesStayActiveOnlyUnderDialogsOrWhenMarked()
    {
        MakeSet();
        Page a = AddPage<Page>("A");
        Page b = AddPage<Page>("B");
        TransitionPage dialog = AddPage<TransitionPage>("Dialog");
        Page d = AddPage<Page>("D");
        m_Set.Init();
        var hidden = new List<string>();
        foreach (Page page in new[] { a, b, dialog, d })
        {
            page.Hidden += p => hidden.Add(p.name);
        }
        // Pages stay inactive after Init until they are pushed.
        Assert.False(a.gameObject.activeSelf);

        m_Set.Push(a);
        m_Set.Push(b);
        // A plain page covers the one below and deactivates it, while a dialog leaves b active.
        // Pushing a while the dialog is on top keeps the dialog current.
        Assert.False(a.gameObject.activeSelf);
        m_Set.PushDialog(dialog);
        m_Set.Push(a);
        Assert.True(b.gameObject.activeSelf);
        Assert.Same(dialog, m_Set.CurrentPage);

        // Marked with StayActiveInStack, b stays active even under the plain page d.
        b.StayActiveInStack = true;
        m_Set.Pop();
        m_Set.Push(d);
        Assert.True(b.gameObject.activeSelf);

        m_Set.InputEnabled = false;
        Assert.False(d.GetComponent<CanvasGroup>().interactable || a.EnableInput);

        // PopAll hides each page once, in the order Dialog, D, B, A, and leaves no current page.
        m_Set.PopAll();
        Assert.Equal(new[] { "Dialog", "D", "B", "A" }, hidden);
        Assert.Null(m_Set.CurrentPage);
        Assert.False(a.gameObject.activeSelf);
        Assert.Null(m_Set.GetPage("Missing"));
        Assert.Same(dialog, m_Set.GetPage<TransitionPage>());
    }

    [Fact]
    public void TransitionsEndInALaterFrameAlsoWhilePausedAndPopBeforeTheirEnd()
    {
        MakeSet();
        Page below = AddPage<Page>("Below");
        TransitionPage page = AddPage<TransitionPage>("Page");
        Transform panel = Make("Panel", page.transform).transform;
        panel.localPosition = new Vector3(5f, 0f, 0f);
        page.PageTransition.Add(TransitionType.Top, panel, true, true);
        m_Set.Init();
        m_Set.Push(below);
        var events = new List<string>();
        page.TransitionInEnd += p => events.Add("in " + panel.localPosition.y);
        // Records, at the moment the out-transition ends, whether the page below is current again
        // and whether this page is still active.
        page.TransitionOutEnd += p => events.Add("out " + (m_Set.CurrentPage == below) + " " + page.gameObject.activeSelf);

        // Time scale 0 stops scaled time, yet the panel is still expected to move, and the
        // in-transition ends within 0.6 s.
        Time.timeScale = 0f;
        m_Set.Push(page);
        // Neither Push nor TransitionToPop raises an end event within the call; the events come
        // only after Run.
        Assert.Empty(events);
        Run(0.2f);
        // The panel enters from y = 1080, where the out-transition leaves it. It is expected at
        // 648 after 0.2 s and at 0 when the in-transition ends, and its x is still 5 at the end.
        Assert.Equal(648f, panel.localPosition.y, 1);
        Run(0.4f);
        Assert.Equal(new[] { "in 0" }, events);

        page.TransitionToPop();
        Assert.Single(events);
        Run(0.6f);
        Assert.Equal(new[] { "in 0", "out True False" }, events);
        Assert.Equal(new Vector3(5f, 1080f, 0f), panel.localPosition);
    }
}
