/*
 * Holds a star button's name text and its lock image.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarButton : MonoBehaviour
{
    public Text NameText;
    public Image Lock;
}
