/*
 * Meter drawn as an image's fill amount. Values are clamped to 0–1 and either applied at once or
 * animated by a coroutine that restarts on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FillMeter : Meter
{
    public Image FillImage;

    float m_Value;

    public override void SetValue(float value, float animDuration)
    {
        value = Mathf.Clamp01(value);

		if (animDuration <= 0f)
		{
			m_Value = value;
			FillImage.fillAmount = value;
		}
		else
		{
			// The animation starts from the previous target, not the fill on screen, so
			// interrupting a running animation makes the image jump to that target first.
			float animateFrom = m_Value;
	        m_Value = value;
	        
	        StopCoroutine("Co_AnimateValue");
	        StartCoroutine("Co_AnimateValue", new object[] { animateFrom, value, animDuration });
		}
    }

    protected IEnumerator Co_AnimateValue(object[] args)
    {
        float elapsedTime = 0f;

        float from = (float)args[0];
        float to = (float)args[1];
        float duration = (float)args[2];

        while (true)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            if (t >= 1f) break;

            FillImage.fillAmount = Mathf.Lerp(from, to, t);
            yield return null;
        }

        FillImage.fillAmount = to;
    }
}
