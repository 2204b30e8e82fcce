/*
 * UI references for one mission button; MapPage sets and reads CalloutOpen to keep one callout
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionButton : MonoBehaviour
{
	public Text NameText;
	public Text FlavorText;
	public Image Lock;
	public GameObject Attention;
	public GameObject Callout;
	public Button StartButton;
	[ HideInInspector ]
	public bool CalloutOpen = false;
}
