using System.Collections;
using UnityEngine;

/// <summary>
/// The alien that eats the chosen foods; its animator has an idle state for each fitness level
/// ("Idle0" to "Idle5"), an "Eat" state and the "Happy" and "Sad" reactions.
/// </summary>
public class Alien : MonoBehaviour
{
    public Transform OffscreenMark;
    public Transform EatFoodMark;

    public float EatLength = 1f;
    public float ReactLength = 1f;

    public void SetIdle(int fitnessLevel)
    {
        GetComponent<Animator>().Play("Idle" + fitnessLevel);
    }

    public IEnumerator Co_Eat()
    {
        GetComponent<Animator>().Play("Eat");
        yield return new WaitForSeconds(EatLength);
    }

    /// <summary>
    /// args holds the previous and the new fitness level; the alien is happy when it rose and sad
    /// when it fell, then idles at the new level.
    /// </summary>
    public IEnumerator Co_React(object[] args)
    {
        int previousLevel = (int)args[0];
        int newLevel = (int)args[1];

        GetComponent<Animator>().Play(newLevel > previousLevel ? "Happy" : "Sad");
        yield return new WaitForSeconds(ReactLength);

        SetIdle(newLevel);
    }
}
