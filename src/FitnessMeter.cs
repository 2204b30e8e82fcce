/*
 * Refreshes the fitness meter from Core. All six level labels are greyed, the one matching the
 * current fitness level is highlighted, and the indicator moves to the fitness value using the
 * inherited animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitnessMeter : FloatMeter
{
	public Text Level0;
	public Text Level1;
	public Text Level2;
	public Text Level3;
	public Text Level4;
	public Text Level5;
	
	public Color EnabledColor;
	public Color DisabledColor;
	
	public void UpdateValue(float animDuration)
	{
		int curlevel = Core.Instance.FitnessLevel;
		Level0.color = DisabledColor;
		Level1.color = DisabledColor;
		Level2.color = DisabledColor;
		Level3.color = DisabledColor;
		Level4.color = DisabledColor;
		Level5.color = DisabledColor;

		// A level outside 0–5 leaves every label disabled.
		if (curlevel == 0)
			Level0.color = EnabledColor;
		else if (curlevel == 1)
			Level1.color = EnabledColor;
		else if (curlevel == 2)
			Level2.color = EnabledColor;
		else if (curlevel == 3)
			Level3.color = EnabledColor;
		else if (curlevel == 4)
			Level4.color = EnabledColor;
		else if (curlevel == 5)
			Level5.color = EnabledColor;

        SetValue(Core.Instance.Fitness, animDuration);
    }
}
