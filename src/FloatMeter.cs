/*
 * Meter that slides an indicator up and down inside its own rect. A value of 0 sits at the local
 * origin, and each unit moves it by the rect's height. The move is either immediate or animated by
 * a coroutine that restarts on each call.
 */
using UnityEngine;
using System.Collections;

public class FloatMeter : Meter
{
    public Transform Indicator;

    float m_Value;

    public void Awake()
    {
    }

    public override void SetValue(float value, float animDuration)
    {
		if (animDuration <= 0)
		{
			m_Value = value;
			RectTransform meterTrans = GetComponent<RectTransform>();
			RectTransform indicatorTrans = Indicator.GetComponent<RectTransform>();
			// Only y changes and x is kept, so a meter 200 units high with value 0.25 puts the
			// indicator at y = 50.
			indicatorTrans.localPosition = new Vector3(indicatorTrans.localPosition.x, meterTrans.rect.height * m_Value);
		}
		else
		{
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

        RectTransform meterTrans = GetComponent<RectTransform>();
        RectTransform indicatorTrans = Indicator.GetComponent<RectTransform>();

        while (true)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            if (t >= 1f) break;

            // The rect height is read again every frame, so a meter resized mid-animation still
            // lands at the right place.
            indicatorTrans.localPosition = new Vector3(indicatorTrans.localPosition.x, meterTrans.rect.height * Mathf.Lerp(from, to, t));
            yield return null;
        }

        indicatorTrans.localPosition = new Vector3(indicatorTrans.localPosition.x, meterTrans.rect.height * to);
    }
}
