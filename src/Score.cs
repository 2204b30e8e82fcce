/*
 * Behaviour component with an empty Awake and no other logic.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    private void Awake()
	{
	}
}
