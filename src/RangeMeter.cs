/*
 * Positions a vertical UI meter's Indicator at a height proportional to a value and stretches a
 * Range image over a band of the meter. SetValue either places the indicator at once or restarts
 * Co_AnimateValue to glide it there, and m_Value holds the latest target for both paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.Events;

public class RangeMeter : Meter
{
    public Transform Indicator;
    public Image Range;

    /// <summary>
    /// Set before any animation starts, so a new animated call begins from the previous target, not
    /// from where the indicator is drawn.
    /// </summary>
    private float m_Value;

    public void Awake()
    {
    }

    public void SetRange(float low, float target, float high, float max)
    {
        RectTransform meterTransform = GetComponent<RectTransform>();
        RectTransform rangeRect = Range.GetComponent<RectTransform>();

        // Example: height 200, low 20, high 80 and max 100 inset the band 40 from the top and 40
        // from the bottom.
        rangeRect.offsetMax = new Vector2(rangeRect.offsetMax.x, -(meterTransform.rect.height * (1.0f - (high / max))));
        rangeRect.offsetMin = new Vector2(rangeRect.offsetMin.x, meterTransform.rect.height * (low / max));
    }

    public override void SetValue(float value, float animDuration)
    {
        if (animDuration <= 0.0f)
        {
            m_Value = value;

            RectTransform meterTrans = GetComponent<RectTransform>();
            RectTransform indicatorTrans = Indicator.GetComponent<RectTransform>();
            // The value is a fraction of the meter height: 0.25 on a 200-high meter gives y 50.
            indicatorTrans.localPosition = new Vector3(indicatorTrans.localPosition.x, meterTrans.rect.height * m_Value);
        }
        else
        {
            float currentValue = m_Value;
            m_Value = value;

            StopCoroutine("Co_AnimateValue");
            StartCoroutine("Co_AnimateValue", new object[] { currentValue, value, animDuration });
        }
    }

    protected IEnumerator Co_AnimateValue(object[] args)
    {
        float elapsedTime = 0.0f;
        float from = (float)args[0];
        float to = (float)args[1];
        float duration = (float)args[2];

        RectTransform meterTrans = GetComponent<RectTransform>();
        RectTransform indicatorTrans = Indicator.GetComponent<RectTransform>();
        while (true)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            if (t >= 1.0f)
            {
                break;
            }

            indicatorTrans.localPosition = new Vector3(indicatorTrans.localPosition.x, meterTrans.rect.height * Mathf.Lerp(from, to, t));

            yield return null;
        }

        // The loop exits before drawing a t of 1, so this snaps to the exact target.
        indicatorTrans.localPosition = new Vector3(indicatorTrans.localPosition.x, meterTrans.rect.height * to);

        yield break;
    }
}
