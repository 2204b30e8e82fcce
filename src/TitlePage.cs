using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first page: Play closes it and loads the map level; Privacy shows the privacy page, whose
/// Back returns here.
/// </summary>
public class TitlePage : TransitionPage
{
    public Button Play;
    public Button Privacy;

    protected override void Awake()
    {
        base.Awake();
        Play.onClick.AddListener(Play_Click);
        Privacy.onClick.AddListener(Privacy_Click);
        PageTransition.Add(TransitionType.Fade, transform, true, true);
    }

    public void Play_Click()
    {
        TransitionOutEnd -= Play_TransitionOutEnd;
        TransitionOutEnd += Play_TransitionOutEnd;
        TransitionToPop();
    }

    public void Privacy_Click()
    {
        Core.Instance.PageSet.GetPage<PrivacyPage>().Push();
    }

    private void Play_TransitionOutEnd(Page page)
    {
        TransitionOutEnd -= Play_TransitionOutEnd;
        Core.Instance.LoadLevel<MapLevel>();
    }
}
