/*
 * Drives an exercise panel with two child renderers: one switches between the two materials of an
 * assigned set to animate the movement, and the other shows a status texture that pops in when a
 * repetition is praised. Assigning the set shows its first frame at once and lets Update start
 * switching; until a set is assigned, Update does nothing. ShowGood restarts the status coroutine.
 * It scales the status up with an ease-out over the whole fade-in, hold and fade-out span, while
 * alpha rises, holds and falls. OnEnable hides the status each time the object is activated.
 */
using UnityEngine;
using System.Collections;

public class ExerciseDisplay : MonoBehaviour
{
    public MaterialSet MaterialSet
    {
        set
        {
            Transform displayTrans = transform.FindChild("UI_Exercise_Display");
            displayTrans.GetComponent<Renderer>().material = value.Frame1;
            m_MaterialSet = value;
        }
    }

    public Texture Good
    {
        set
        {
            Transform statusTrans = transform.FindChild("UI_Exercise_Status");
            statusTrans.GetComponent<Renderer>().material.mainTexture = value;

            // A new texture also gets alpha zero, so it stays hidden until ShowGood fades it in.
            Color c = statusTrans.GetComponent<Renderer>().material.color;
            c.a = 0f;
            statusTrans.GetComponent<Renderer>().material.color = c;
        }
    }

    public float FadeInGoodTime;
    public float FadeOutGoodTime;
    public float HoldGoodTime;

    private float m_ExerciseFrameTime;
    private MaterialSet m_MaterialSet;

    public void Show(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void ShowGood()
    {
        // Coroutines can't run on an inactive object, so the call is ignored while hidden.
        // Stopping first restarts the animation instead of running two at once.
        if (gameObject.activeSelf)
        {
            StopCoroutine("FadeStatus");
            StartCoroutine("FadeStatus");
        }
    }

    private void OnEnable()
    {
        Transform statusTrans = transform.FindChild("UI_Exercise_Status");
        Color c = statusTrans.GetComponent<Renderer>().material.color;
        c.a = 0f;
        statusTrans.GetComponent<Renderer>().material.color = c;
    }

    void Update()
    {
        if (m_MaterialSet == null)
            return;

        Transform displayTrans = transform.FindChild("UI_Exercise_Display");
        // Frame1 shows for the first second and Frame2 for the second. On the frame the timer
        // passes 2 it resets without changing material, so the cycle repeats about every two
        // seconds.
        if (m_ExerciseFrameTime < 1f)
        {
            displayTrans.GetComponent<Renderer>().material = m_MaterialSet.Frame1;
        }
        else if (m_ExerciseFrameTime < 2f)
        {
            displayTrans.GetComponent<Renderer>().material = m_MaterialSet.Frame2;
        }
        else
        {
            m_ExerciseFrameTime = 0f;
        }

        m_ExerciseFrameTime += Time.deltaTime;
    }

    private IEnumerator FadeStatus()
    {
        Transform statusTrans = transform.FindChild("UI_Exercise_Status");
        Color c = statusTrans.GetComponent<Renderer>().material.color;

        // Starting at FadeInGoodTime times the current alpha resumes from the visible level: with
        // alpha 0.5 and FadeInGoodTime 0.4 it starts at 0.2, halfway in.
        float currentFadeTime = FadeInGoodTime * c.a;
        float currentScaleTime = 0.0f;
        float totalScaleTime = FadeInGoodTime + HoldGoodTime + FadeOutGoodTime;
        statusTrans.localScale = Vector3.zero;
        while (true)
        {
            float t = currentFadeTime / FadeInGoodTime;
            if (t > 1.0f) break;

            // st falls from 1 to 0 across the whole animation, and 1 - st² eases out: a quarter of
            // the way in, scale is 1 - 0.75² ≈ 0.44.
            float st = 1.0f - (currentScaleTime / totalScaleTime);
            statusTrans.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, 1.0f - (st * st));

            c.a = t;
            statusTrans.GetComponent<Renderer>().material.color = c;
            currentFadeTime += Time.deltaTime;
            currentScaleTime += Time.deltaTime;
            yield return null;
        }

        // The loop exits with the last alpha written below 1, so it is set to exactly 1 here.
        c.a = 1f;
        statusTrans.GetComponent<Renderer>().material.color = c;

        currentFadeTime = 0f;
        while (currentFadeTime < HoldGoodTime)
        {
            float st = 1.0f - (currentScaleTime / totalScaleTime);
            statusTrans.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, 1.0f - (st * st));

            currentFadeTime += Time.deltaTime;
            currentScaleTime += Time.deltaTime;
            yield return null;
        }

        currentFadeTime = 0f;
        while (true)
        {
            float t = currentFadeTime / FadeOutGoodTime;
            if (t > 1.0f) break;

            float st = 1.0f - (currentScaleTime / totalScaleTime);
            statusTrans.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, 1.0f - (st * st));

            c.a = 1f - t;
            statusTrans.GetComponent<Renderer>().material.color = c;
            currentScaleTime += Time.deltaTime;
            currentFadeTime += Time.deltaTime;
            yield return null;
        }

        c.a = 0f;
        statusTrans.GetComponent<Renderer>().material.color = c;
    }
}
