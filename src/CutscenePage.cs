/*
 * Plays a MovieTexture once the page finishes transitioning in, with audio from AuxAudioClip or
 * else the movie's own clip, and pops the page when the movie stops or Space or Escape is pressed.
 * Without a Cutscene it pops straight away. Hide stops the waiting coroutine and the movie.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CutscenePage : TransitionPage
{
  public MovieTexture Cutscene;
  public AudioClip AuxAudioClip;
  RawImage m_MovieImage;

  protected override void Awake( )
  {
    base.Awake();
    m_MovieImage = this.transform.FindChild( "MovieImage" ).GetComponent<RawImage>();
  }

  public override void Show( )
  {
    base.Show();

    // The image stays hidden until StartMovie finds the movie ready.
    m_MovieImage.enabled = false;
  }
  public override void Hide( )
  {
    base.Hide();
    // The coroutine was started by name, so it must be stopped by the same string.
    this.StopCoroutine( "Co_WaitForMovie" );
    StopMovie();
  }

  protected override void OnTransitionInEnd( )
  {
    base.OnTransitionInEnd();

    if ( this.Cutscene != null )
    {
      StartMovie();
    }
    else
    {
      this.TransitionToPop();
    }
  }

  IEnumerator Co_WaitForMovie( )
  {
    //Wait for end or user input
    while ( true )
    {
      // Polled once per frame.
      if ( Input.GetKeyDown( KeyCode.Space ) ||
        Input.GetKeyDown( KeyCode.Escape ) ||
        ( this.Cutscene != null &&
        !this.Cutscene.isPlaying ) )
      {
        StopMovie();
        this.TransitionToPop();
        break;
      }

      yield return null;
    }
  }
  void StartMovie( )
  {
    m_MovieImage.texture = this.Cutscene;

    // If the movie is not ready, nothing plays and no coroutine starts, so the page does not pop
    // by itself.
    if ( this.Cutscene != null &&
      this.Cutscene.isReadyToPlay )
    {
      this.Cutscene.Play();
      m_MovieImage.enabled = true;

      //Play audio, if any
      if ( AuxAudioClip != null )
      {
        AudioManager.Instance.Music.PlayUnique( AuxAudioClip );
      }
      else
      {
        AudioManager.Instance.Music.PlayUnique( this.Cutscene.audioClip );
      }

      //Wait for movie
      StartCoroutine( "Co_WaitForMovie" );
    }
  }
  void StopMovie( )
  {
    if ( this.Cutscene != null )
    {
      this.Cutscene.Stop();
      m_MovieImage.enabled = false;

      //Stop audio, if any
      if ( AuxAudioClip != null )
      {
        // Uses the same AuxAudioClip-first choice as StartMovie, so the clip that was started is
        // the one stopped.
        AudioManager.Instance.Stop( AuxAudioClip );
      }
      else
      {
        AudioManager.Instance.Stop( this.Cutscene.audioClip );
      }
    }
  }
}
