/*
 * Shows a food's name and serving size, blanking both for null; with debugging on, the name gets
 * its total score appended, e.g. 1.6 as "[1.60]".
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodInfo : MonoBehaviour
{
    public Text FoodName;
    public Text ServingSize;

    public void SetFood(Food food)
    {
        if(food == null)
        {
            FoodName.text = string.Empty;
            ServingSize.text = string.Empty;
        }
        else
        {
            FoodName.text = food.Name 
                + (Core.Instance.EnableDebugging ? string.Format("[{0:.00}]", Core.Instance.FoodData.GetTotalScore(food)) : string.Empty);
            ServingSize.text = food.ServingSize;
        }
    }
}
