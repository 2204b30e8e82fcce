/*
 * Captures the panel's and its image's starting local positions in Awake, so DialoguePage can
 * place each line as an offset from them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialoguePanel : MonoBehaviour
{
  public Button NextButton;
  public Text NameText;
  public Text DialogueText;
  public Image DialogueImage;
  public Image CharacterImage;

  [HideInInspector]
  public Vector3 StartPosition_Dialogue;
  [HideInInspector]
  public Vector3 StartPosition_Image;


  void Awake( )
  {
    StartPosition_Dialogue = this.transform.localPosition;
    StartPosition_Image = this.DialogueImage.transform.localPosition;
  }
}
