/*
 * Serializable pair of materials that Exercise.Init hands to its display.
 */
using UnityEngine;

[System.Serializable]
public class MaterialSet
{
    public Material Frame1;
    public Material Frame2;
}
