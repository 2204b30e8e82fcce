/*
 * Abstract meter whose subclasses show a value, animated over a given duration.
 */
using UnityEngine;

public abstract class Meter : MonoBehaviour
{
	public abstract void SetValue(float value, float animDuration);
}
