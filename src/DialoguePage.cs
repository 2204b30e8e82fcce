/*
 * Line and Dialogue are serializable data; DialoguePage steps through Dialogue.Lines one at a
 * time, filling the left or right panel with text, optional image, offsets and speaker. The next
 * buttons only fire close triggers on the Animator. NextLine is called by DialoguePage_Idle when
 * its animator state is entered. Show must run first so the line index starts at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class Line
{
  public PanelType PanelType;
  public string Text;
  public Character Character;

  public Vector3 Position;
  public Sprite Image;
  public Vector3 ImagePosition;
}
[System.Serializable]
public class Dialogue
{
  public bool ShowOnce;
  [HideInInspector]
  public bool WasShown;

  public Line[] Lines;
}

public class DialoguePage : TransitionPage
{
  public Dialogue Dialogue;

  public DialoguePanel LeftPanel;
  public DialoguePanel RightPanel;

  public Sprite DocBohdieImage;
  public Sprite DirectorScarlettImage;

  int m_NextLineIndex;
  Line m_CurrentLine;

  protected override void Awake( )
  {
    base.Awake();

    this.LeftPanel.NextButton.onClick.AddListener( NextLeft_Click );
    this.RightPanel.NextButton.onClick.AddListener( NextRight_Click );
  }

  public override void Show( )
  {
    base.Show();

    // Each Show restarts the dialogue from the first line.
    m_NextLineIndex = 0;
    m_CurrentLine = null;
  }

  public void NextLine( )
  {
    //No more, exit
    if ( m_NextLineIndex == this.Dialogue.Lines.Length )
    {
      this.TransitionToPop();
      return;
    }

    // Post-increment: with index 0, Lines[0] is shown and index becomes 1.
    m_CurrentLine = this.Dialogue.Lines[m_NextLineIndex++];

    DialoguePanel panel;
    // Any PanelType other than Left uses the right panel.
    if ( PanelType.Left == m_CurrentLine.PanelType )
    {
      panel = this.LeftPanel;
      GetComponent<Animator>().SetTrigger( "OpenLeftPanel" );
    }
    else
    {
      panel = this.RightPanel;
      GetComponent<Animator>().SetTrigger( "OpenRightPanel" );
    }

    //Dialogue
    panel.DialogueText.text = m_CurrentLine.Text;
    //Image
    if ( m_CurrentLine.Image != null )
    {
      panel.DialogueImage.enabled = true;
      panel.DialogueImage.sprite = m_CurrentLine.Image;

      // Offsets are added to the start positions each panel captured in Awake, so they do not
      // accumulate across lines.
      panel.DialogueImage.transform.localPosition =
        panel.StartPosition_Image + m_CurrentLine.ImagePosition;

      // Size comes from the whole texture in pixels.
      panel.DialogueImage.rectTransform.sizeDelta =
        new Vector2( m_CurrentLine.Image.texture.width, m_CurrentLine.Image.texture.height );
    }
    else
    {
      panel.DialogueImage.enabled = false;
      panel.DialogueImage.sprite = null;
    }
    panel.transform.localPosition =
      panel.StartPosition_Dialogue + m_CurrentLine.Position;

    //Character
    if ( Character.DocBohdie == m_CurrentLine.Character )
    {
      panel.NameText.text = "Doc Bohdie";
      panel.CharacterImage.sprite = this.DocBohdieImage;
    }
    else
    {
      panel.NameText.text = "Director Scarlett";
      panel.CharacterImage.sprite = this.DirectorScarlettImage;
    }
  }

  void NextLeft_Click( )
  {
    GetComponent<Animator>().SetTrigger( "CloseLeftPanel" );
  }
  void NextRight_Click( )
  {
    GetComponent<Animator>().SetTrigger( "CloseRightPanel" );
  }
}
