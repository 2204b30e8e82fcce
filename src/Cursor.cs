/*
 * Drives an on-screen cursor that shows one of three state sprites and runs a timed hover on a
 * target. StartHover records the target and duration and shows the progress sprites. Update first
 * fades those sprites in over ProgressFadeTime, then fills the foreground, and calls EndHover once
 * the timer reaches the duration, which raises HoverComplete. Calling EndHover early, or calling
 * CancelHover, raises HoverCanceled instead. Awake must resolve the five named child sprites
 * before the CursorState setter or any hover call is used.
 */
using UnityEngine;

public delegate void CursorEventHandler( Cursor cursor );

[System.Serializable]
public enum CursorState
{
  Open,
  Closed,
  Disabled
}

public class Cursor : MonoBehaviour
{
  public float CursorDistance = 7;

  public event CursorEventHandler HoverComplete;
  public event CursorEventHandler HoverCanceled;

  [HideInInspector]
  public Vector2 HandPosition;

  CursorState m_CursorState = CursorState.Open;
  public float ProgressFadeTime = 0.25f;
  public float TandemRadius = 1.5f;
  TandemState m_TandemState;

  Component m_HoverTarget;
  float m_HoverDuration;
  float m_HoverTimer;
  bool m_ShowProgress = true;

  UI2DSprite m_Open;
  UI2DSprite m_Closed;
  UI2DSprite m_Disabled;
  UI2DSprite m_ProgressBG;
  UI2DSprite m_ProgressFG;

  void Awake( )
  {
    // Each child is found by exact name, so a missing child leaves FindChild returning null and
    // the GetComponent call here throws.
    m_Open = this.transform.FindChild( "Open" ).GetComponent<UI2DSprite>();
    m_Closed = this.transform.FindChild( "Closed" ).GetComponent<UI2DSprite>();
    m_Disabled = this.transform.FindChild( "Disabled" ).GetComponent<UI2DSprite>();
    m_ProgressBG = this.transform.FindChild( "Progress BG" ).GetComponent<UI2DSprite>();
    m_ProgressFG = this.transform.FindChild( "Progress FG" ).GetComponent<UI2DSprite>();
  }

  // Use this for initialization
  void Start( )
  {
  }

  public CursorState CursorState
  {
    get { return m_CursorState; }
    set
    {
      m_CursorState = value;

      // All five sprites are hidden first, including the progress pair, so changing state during a
      // hover hides the ring while the timer keeps running.
      m_Open.gameObject.SetActive( false );
      m_Closed.gameObject.SetActive( false );
      m_Disabled.gameObject.SetActive( false );
      m_ProgressBG.gameObject.SetActive( false );
      m_ProgressFG.gameObject.SetActive( false );

      if ( CursorState.Open == m_CursorState )
      {
        m_Open.gameObject.SetActive( true );
      }
      else if ( CursorState.Closed == m_CursorState )
      {
        m_Closed.gameObject.SetActive( true );
      }
      else if ( CursorState.Disabled == m_CursorState )
      {
        m_Disabled.gameObject.SetActive( true );
      }
    }
  }

  public TandemState TandemState
  {
    get { return m_TandemState; }
    set
    {
      m_TandemState = value;
    }
  }

  void Update( )
  {
    // A positive duration marks an active hover; EndHover and CancelHover reset it to zero.
    if ( m_HoverDuration > 0 )
    {
      if ( m_ShowProgress )
      {
        // Fade-in phase, for example with ProgressFadeTime 0.25 and timer 0.1, alpha is 0.4 and
        // the fill is left at 0.
        float alpha = m_HoverTimer / this.ProgressFadeTime;
        if ( alpha < 1 )
        {
          m_ProgressBG.color = new Color( m_ProgressBG.color.r, m_ProgressBG.color.g, m_ProgressBG.color.b, alpha );
          m_ProgressFG.color = m_ProgressBG.color;
        }
        else
        {
          m_ProgressBG.color = new Color( m_ProgressBG.color.r, m_ProgressBG.color.g, m_ProgressBG.color.b, 1 );
          m_ProgressFG.color = m_ProgressBG.color;

          // Fill covers only the time after the fade, e.g. duration 2, fade 0.25, timer 1.125
          // gives 0.875 / 1.75 = 0.5.
          m_ProgressFG.fillAmount = Mathf.Clamp(
          ( m_HoverTimer - this.ProgressFadeTime ) / ( m_HoverDuration - this.ProgressFadeTime ), 0, 1 );
        }
      }

      m_HoverTimer += Time.deltaTime;
      // The check follows the increment, so EndHover sees timer >= duration and takes the
      // HoverComplete branch.
      if ( m_HoverTimer >= m_HoverDuration )
      {
        EndHover();
      }
    }
    else if ( m_ProgressFG.color.a > 0 )
    {
      // Alpha falls by deltaTime / ProgressFadeTime per frame, so from 1 it reaches 0 after
      // ProgressFadeTime seconds.
      float newAlpha = Mathf.Clamp( m_ProgressBG.color.a - Time.deltaTime * ( 1.0f / this.ProgressFadeTime ), 0, 1 );
      m_ProgressBG.color = new Color( m_ProgressBG.color.r, m_ProgressBG.color.g, m_ProgressBG.color.b, newAlpha );
      m_ProgressFG.color = m_ProgressBG.color;
    }
  }

  public Component HoverTarget
  {
    get { return m_HoverTarget; }
  }
  public void StartHover( Component hoverTarget, float duration, bool showProgress )
  {
    m_HoverTarget = hoverTarget;
    m_HoverDuration = duration;
    m_HoverTimer = 0;
    m_ShowProgress = showProgress;

    m_ProgressBG.gameObject.SetActive( true );
    m_ProgressFG.gameObject.SetActive( true );
    m_ProgressFG.fillAmount = 0;
    Debug.Log( "StartHover(" + hoverTarget + ")" );

    // A zero or negative duration ends at once, and because the timer 0 is already >= the duration
    // it counts as complete.
    if ( m_HoverDuration <= 0 )
    {
      EndHover();
    }
  }

  public void EndHover( )
  {
    // Completion is judged only by the timer, so an external call before the duration elapses
    // raises HoverCanceled.
    if ( m_HoverTimer >= m_HoverDuration )
    {
      OnHoverComplete();
    }
    else
    {
      OnHoverCanceled();
    }

    // The target is cleared after the events fire, so handlers can still read HoverTarget.
    m_HoverTarget = null;
    m_HoverDuration = 0;
    m_HoverTimer = 0;

    m_ProgressBG.gameObject.SetActive( false );
    m_ProgressFG.gameObject.SetActive( false );
  }

  public void CancelHover( )
  {
    // Raises HoverCanceled even when no hover is active.
    OnHoverCanceled();
    m_HoverTarget = null;
    m_HoverDuration = 0;
    m_HoverTimer = 0;

    m_ProgressBG.gameObject.SetActive( false );
    m_ProgressFG.gameObject.SetActive( false );
  }

  void OnHoverComplete( )
  {
    if ( this.HoverComplete != null )
      this.HoverComplete( this );
  }

  void OnHoverCanceled( )
  {
    if ( this.HoverCanceled != null )
      this.HoverCanceled( this );
  }
}
