/*
 * Base class for exercises: Init stores the display and player and copies the "good" feedback
 * texture, timing and materials onto the display. Subclasses use Player in Update, so Init must
 * run before they are enabled. They report each check through Success or Fail, and Space sets
 * Override to force the next check to pass until Reset clears it.
 */
using UnityEngine;

public class Exercise : MonoBehaviour
{
    public MaterialSet MaterialSet;

    public ExerciseDisplay Display;
    public Texture Good;

    public float FadeInGoodTime = 0.1f;
    public float FadeOutGoodTime = 0.5f;
    public float HoldGoodTime = 1.0f;

    protected Player Player;
    /// <summary>
    /// Set by Space and cleared by Reset; subclasses treat it as an automatic pass.
    /// </summary>
    protected bool Override;
    public event ExerciseEventHandler Success;
    public event ExerciseEventHandler Fail;

    protected void OnSuccess()
    {
        if (Success != null)
        {
            Success();
        }
    }

    protected void OnFail()
    {
        if (Fail != null)
        {
            Fail();
        }
    }

    public void Init(ExerciseDisplay display, Player player)
    {
        Display = display;
        Player = player;

        Display.Good = Good;
        Display.MaterialSet = MaterialSet;
        Display.FadeInGoodTime = FadeInGoodTime;
        Display.FadeOutGoodTime = FadeOutGoodTime;
        Display.HoldGoodTime = HoldGoodTime;
    }

    protected virtual void Reset()
    {
        Override = false;
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Override = true;
            Debug.Log("Skip Exercise");
        }
    }
}
