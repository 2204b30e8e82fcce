/*
 * Shows a shield count in Text; both Reset and ModifyValue write the total they are given.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldMeter : MonoBehaviour
{
    public Text Text;

    public void Reset(int value)
    {
        Text.text = value.ToString();
    }

    public void ModifyValue(int total, int delta)
    {
        Text.text = total.ToString();
    }
}
