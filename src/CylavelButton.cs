/*
 * Extends the UI Button with delegate events, sounds, and an optional arrow animation and label
 * found by child name. Unity's onClick calls OnClick, while OnPress and OnHover take the press and
 * hover state as arguments. While the button is held, a coroutine fires MouseDownRepeat after 0.5
 * s and then every 0.1 s until release. The highlight sound is skipped on the first frame after
 * enabling.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public delegate void CylavelButtonEventHandler(CylavelButton sender);

public class CylavelButton : Button
{
  public CylavelButtonEventHandler Click;
  public CylavelButtonEventHandler MouseDown;
  public CylavelButtonEventHandler MouseDownRepeat;
  public CylavelButtonEventHandler MouseUp;
  public CylavelButtonEventHandler CheckChanged;
  public CylavelButtonEventHandler HoverEnter;
  public CylavelButtonEventHandler HoverLeave;

  public AudioClip MouseDownSound;
  public AudioClip ClickSound;
  public AudioClip HighlightSound;

  public int ArrowOnStartFrame;
  public int ArrowOnEndFrame;
  public int ArrowOffStartFrame;
  public int ArrowOffEndFrame;

  /// <summary>
  /// The getter reads the label directly; the setter does nothing when there is no label or the
  /// text is unchanged.
  /// </summary>
  public string Text
  {
    get { return m_Label.text; }
    set
    {
      if(m_Label == null || m_Label.text == value)
        return;

      m_Label.text = value;
    }
  }

  AnimatedUITexture m_Arrow;
  UILabel m_Label;
  bool m_IsHighlighted;
  bool m_FirstFrameEnabled;

  public void ForceClick()
  {
    OnClick();
  }

  protected override void Awake()
  {
    Transform arrow = transform.FindChild("Arrow");

    if(arrow != null)
      m_Arrow = arrow.GetComponent<AnimatedUITexture>();

    Transform label = transform.FindChild("Label");

    if(label != null)
      m_Label = label.GetComponent<UILabel>();

    onClick.AddListener(OnClick);
  }

  /// <summary>
  /// The arrow starts on its off frames, played once.
  /// </summary>
  protected override void Start()
  {
    if(m_Arrow != null)
      m_Arrow.Play( AnimatedUITexture.PlaybackType.Once, ArrowOffStartFrame, ArrowOffEndFrame );
  }

  /// <summary>
  /// The flag stays true from enabling until the next Update, so hover reported in that window
  /// plays no highlight sound.
  /// </summary>
  protected override void OnEnable()
  {
    base.OnEnable();
    m_FirstFrameEnabled = true;
    m_IsHighlighted = false;
  }

  protected virtual void Update()
  {
    m_FirstFrameEnabled = false;
  }

  protected virtual void OnPress(bool pressed)
  {
    if(pressed)
    {
      if(MouseDownSound != null)
        AudioManager.Instance.UI.Play(MouseDownSound);

      if(MouseDown != null)
        MouseDown(this);

      StartCoroutine("MouseDownRepeat_CR", 0.5f);
    }
    else
    {
      StopCoroutine("MouseDownRepeat_CR");

      if(MouseUp != null)
        MouseUp(this);
    }
  }

  /// <summary>
  /// Each run waits, fires the event, then starts a fresh run with a 0.1 s wait. Starting by name
  /// lets StopCoroutine("MouseDownRepeat_CR") in OnPress end the chain.
  /// </summary>
  IEnumerator MouseDownRepeat_CR(float wait)
  {
    yield return new WaitForSeconds(wait);

    if(MouseDownRepeat != null)
      MouseDownRepeat(this);

    StartCoroutine("MouseDownRepeat_CR", 0.1f);
  }

  protected virtual void OnClick()
  {

    if(ClickSound != null)
      AudioManager.Instance.UI.Play(ClickSound);

    if(Click != null)
      Click(this);
  }

  /// <summary>
  /// Repeated reports of the same hover state are ignored. Entering loops the arrow's on frames,
  /// and leaving plays its off frames once.
  /// </summary>
  protected virtual void OnHover(bool isOver)
  {
    if(isOver == m_IsHighlighted)
      return;

    m_IsHighlighted = isOver;

    if(isOver && HighlightSound != null && !m_FirstFrameEnabled)
       AudioManager.Instance.UI.Play(HighlightSound);

    if(isOver)
    {
      if(m_Arrow != null)
        m_Arrow.Play(AnimatedUITexture.PlaybackType.Loop, ArrowOnStartFrame, ArrowOnEndFrame);

      if(HoverEnter != null)
        HoverEnter(this);
    }
    else
    {
      if(m_Arrow != null)
        m_Arrow.Play(AnimatedUITexture.PlaybackType.Once, ArrowOffStartFrame, ArrowOffEndFrame);

      if(HoverLeave != null)
        HoverLeave(this);
    }
  }  
}
