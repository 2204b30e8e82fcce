/*
 * Shows a food's six nutrient scores from Core's FoodData on six fill meters.
 */
using UnityEngine;

public class Nutrients : MonoBehaviour
{
	public FillMeter EnergyMeter;
	public FillMeter CarbsMeter;
	public FillMeter VitaminsMeter;
	public FillMeter ProteinMeter;
	public FillMeter FiberMeter;
	public FillMeter FatMeter;

	public void SetFood(Food food)
	{
		// A null food sets all six meters to zero with no animation; any other food animates each
		// meter to its score over 0.3 s.
		if (food == null)
		{
			EnergyMeter.SetValue(0, 0);
			CarbsMeter.SetValue(0, 0);
			VitaminsMeter.SetValue(0, 0);
			ProteinMeter.SetValue(0, 0);
			FiberMeter.SetValue(0, 0);
			FatMeter.SetValue(0, 0);
		}
		else
		{
			EnergyMeter.SetValue(Core.Instance.FoodData.GetEnergyScore(food), 0.3f);
			CarbsMeter.SetValue(Core.Instance.FoodData.GetCarbsScore(food), 0.3f);
			VitaminsMeter.SetValue(Core.Instance.FoodData.GetVitaminsScore(food), 0.3f);
			ProteinMeter.SetValue(Core.Instance.FoodData.GetProteinScore(food), 0.3f);
			FiberMeter.SetValue(Core.Instance.FoodData.GetFiberScore(food), 0.3f);
			FatMeter.SetValue(Core.Instance.FoodData.GetFatScore(food), 0.3f);
		}
	}
}
