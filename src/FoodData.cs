/*
 * Loads daily nutrient targets, menus of food pairs and a food list from an XML file, then scores
 * foods against the active target and deals food pairs from the active menu. Load parses the file
 * top-down, with each nested class reading its own element, and afterwards links each menu pair to
 * Food objects by name. Load clears the active target and menu, so SetActiveDailyTarget and
 * SetActiveMenu must run after it before any score or pair is requested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

using UnityEngine;




public class FoodData : MonoBehaviour
{
    /// <summary>
    /// One named nutrient profile; its Target values and NormalizationPercent are the divisors the
    /// score methods use.
    /// </summary>
    public class DailyTarget
    {
        public string Name;
        public float NormalizationPercent;
        public NutrientRange Calories = new NutrientRange();
        public NutrientRange Fat = new NutrientRange();
        public NutrientRange Protein = new NutrientRange();
        public NutrientRange Carbs = new NutrientRange();
        public NutrientRange Fiber = new NutrientRange();
        public NutrientRange Vitamins = new NutrientRange();

        /// <summary>
        /// Expects the reader on the DailyTarget start element: attributes are read first, then
        /// child elements until the first end-element node, which ends parsing. Child names match
        /// case-sensitively and unknown ones are ignored. A missing normalizationPercent leaves 0,
        /// because float.TryParse writes 0 on failure.
        /// </summary>
        public void Read(XmlReader reader)
        {
            Name = reader.GetAttribute("name");
            float.TryParse(reader.GetAttribute("normalizationPercent"), NumberStyles.Float, CultureInfo.InvariantCulture, out NormalizationPercent);
           
            while(reader.Read())
            {
                switch(reader.NodeType)
                {
                case XmlNodeType.EndElement:
                    return;
                
                case XmlNodeType.Element:
                    if(reader.Name == "Calories")
                    {
                        Calories.Read(reader);
                    }
                    else if(reader.Name == "Fat")
                    {
                        Fat.Read(reader);
                    }
                    else if(reader.Name == "Protein")
                    {
                        Protein.Read(reader);
                    }
                    else if(reader.Name == "Carbs")
                    {
                        Carbs.Read(reader);
                    }
                    else if(reader.Name == "Fiber")
                    {
                        Fiber.Read(reader);
                    }
                    else if(reader.Name == "Vitamins")
                    {
                        Vitamins.Read(reader);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// LowNorm and HighNorm give the bounds as fractions of Maximum, e.g. Low 1800 with Maximum
        /// 3000 gives 0.6; a Maximum of 0 yields infinity or NaN rather than an exception.
        /// </summary>
        public class NutrientRange
        {
            public float Low;
            public float Target;
            public float High;
            public float Maximum;

            public float LowNorm { get { return Low / Maximum; } }
            public float HighNorm { get { return High / Maximum; } }

            /// <summary>
            /// Reads attributes only and does not advance the reader; an absent or non-numeric
            /// attribute is left at 0.
            /// </summary>
            public void Read(XmlReader reader)
            {
                float.TryParse(reader.GetAttribute("low"), NumberStyles.Float, CultureInfo.InvariantCulture, out Low);
                float.TryParse(reader.GetAttribute("target"), NumberStyles.Float, CultureInfo.InvariantCulture, out Target);
                float.TryParse(reader.GetAttribute("high"), NumberStyles.Float, CultureInfo.InvariantCulture, out High);
                float.TryParse(reader.GetAttribute("maximum"), NumberStyles.Float, CultureInfo.InvariantCulture, out Maximum);
            }
        }
    }
    

    /// <summary>
    /// Names are kept until Load resolves them to FoodA and FoodB, and Load drops pairs that fail
    /// to resolve.
    /// </summary>
    private class FoodPair
    {
        public string FoodNameA;
        public string FoodNameB;
        public Food FoodA;
        public Food FoodB;

        /// <summary>
        /// An unrecognized attribute is skipped, and a missing one leaves its name null.
        /// </summary>
        public void Read(XmlReader reader)
        {
            while(reader.MoveToNextAttribute())
            {
                if(reader.Name == "foodA")
                {
                    FoodNameA = reader.Value;
                }
                else if(reader.Name == "foodB")
                {
                    FoodNameB = reader.Value;
                }
            }
        }
    }

    /// <summary>
    /// FoodPairsAvailable is the pool still to be dealt before the full list is used again.
    /// </summary>
    private class Menu
    {
        public string Name;
        public bool Randomize;

        public List<FoodPair> FoodPairs = new List<FoodPair>();
        public List<FoodPair> FoodPairsAvailable = new List<FoodPair>();

        public void Read(XmlReader reader)
        {
            Name = reader.GetAttribute("name");
            // randomize is false when absent or not "true" or "false", which bool.TryParse matches
            // ignoring case.
            bool.TryParse(reader.GetAttribute("randomize"), out Randomize);
        
            // The first end-element node ends the menu, so FoodPair elements are expected to be
            // self-closing.
            while(reader.Read())
            {
                switch(reader.NodeType)
                {
                case XmlNodeType.EndElement:
                    return;
                
                case XmlNodeType.Element:
                    if(reader.Name == "FoodPair")
                    {
                        FoodPair pair = new FoodPair();
                        pair.Read(reader);
                        FoodPairs.Add(pair);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Deals without repetition: each call removes the chosen pair, and an empty pool is
        /// refilled from FoodPairs. Without Randomize, three pairs come out as 0, 1, 2, then 0
        /// again after the refill. With no pairs both outputs stay null.
        /// </summary>
        public void GetFoodPair(out Food foodA, out Food foodB)
        {
            foodA = null;
            foodB = null;

            if(FoodPairsAvailable.Count == 0)
            {
                FoodPairsAvailable.AddRange(FoodPairs);
            }

            if(FoodPairsAvailable.Count == 0)
                return;

            int next = 0;
            if(Randomize)
            {
                // The int overload of Random.Range excludes the upper bound, so next is a valid
                // index.
                next = UnityEngine.Random.Range(0, FoodPairsAvailable.Count);
            }

            FoodPair entry = FoodPairsAvailable[next];
            FoodPairsAvailable.RemoveAt(next);
            foodA = entry.FoodA;
            foodB = entry.FoodB;
        }
    }

    /// <summary>
    /// Keys compare case-insensitively, so "Default" and "default" collide, and a duplicate name
    /// makes Load throw from Dictionary.Add.
    /// </summary>
    private Dictionary<string, DailyTarget> m_DailyTargets = new Dictionary<string, DailyTarget>(StringComparer.OrdinalIgnoreCase);
    private DailyTarget m_ActiveDailyTarget = null;

    private Dictionary<string, Menu> m_Menus = new Dictionary<string, Menu>(StringComparer.OrdinalIgnoreCase);
    private Menu m_ActiveMenu = null;

    private List<Food> m_Foods = new List<Food>();

    public string FoodDataFileName = "FoodData.xml";



    /// <summary>
    /// Falls back to "default", then to the first loaded target; with none loaded First throws
    /// InvalidOperationException, and a null name makes TryGetValue throw.
    /// </summary>
    public void SetActiveDailyTarget(string name)
    {
        if(!m_DailyTargets.TryGetValue(name, out m_ActiveDailyTarget) &&
           !m_DailyTargets.TryGetValue("default", out m_ActiveDailyTarget))
        {
            m_ActiveDailyTarget = m_DailyTargets.Values.First();
        }

        Debug.Log("Active DailyTarget = " + (m_ActiveDailyTarget != null ? m_ActiveDailyTarget.Name : "NULL"));
    }

    public DailyTarget ActiveDailyTarget
    {
        get { return m_ActiveDailyTarget; }
    }
 
    /// <summary>
    /// Same fallback order as SetActiveDailyTarget: the named menu, then "default", then the first
    /// one loaded.
    /// </summary>
    public void SetActiveMenu(string name)
    {
        if(!m_Menus.TryGetValue(name, out m_ActiveMenu) &&
           !m_Menus.TryGetValue("default", out m_ActiveMenu))
        {
            m_ActiveMenu = m_Menus.Values.First();
        }

        Debug.Log("Active DailyTarget = " + (m_ActiveMenu != null ? m_ActiveMenu.Name : "NULL"));
    }

 
    /// <summary>
    /// Earlier targets, menus, foods and active selections are discarded before reading, even if
    /// reading then fails.
    /// </summary>
    public void Load()
    {
        m_DailyTargets.Clear();
        m_Menus.Clear();
        m_Foods.Clear();
        m_ActiveDailyTarget = null;
        m_ActiveMenu = null;

        XmlTextReader reader = new XmlTextReader(FoodDataFileName);
        // A null XmlResolver stops the reader from fetching external resources the file
        // references.
        reader.XmlResolver = null;
        while(reader.Read())
        {
            switch(reader.NodeType)
            {
            case XmlNodeType.Element:
                if(reader.Name == "DailyTarget")
                {
                    DailyTarget target = new DailyTarget();
                    target.Read(reader);
                    // Unnamed entries are parsed but not stored.
                    if(!string.IsNullOrEmpty(target.Name))
                    {
                        m_DailyTargets.Add(target.Name, target);
                    }
                }
                else if(reader.Name == "Menu")
                {
                    Menu menu = new Menu();
                    menu.Read(reader);
                    if(!string.IsNullOrEmpty(menu.Name))
                    {
                        m_Menus.Add(menu.Name, menu);
                    }
                }
                else if(reader.Name == "Foods")
                {
                    // Reads Food children until the first end-element node, which closes the Foods
                    // section.
                    while(reader.Read())
                    {
                        if(reader.NodeType == XmlNodeType.EndElement)
                            break;

                        switch(reader.NodeType)
                        {
                        case XmlNodeType.Element:
                            if(reader.Name == "Food")
                            {
                                Food food = new Food();
                                food.Read(reader);
                                m_Foods.Add(food);
                            }
                            break;
                        }
                    }
                }
                break;
            }
        }
        reader.Close();

        // Links pairs to foods by exact, case-sensitive name, taking the first match. A pair is
        // dropped when a name has no match or both names give the same food; i-- keeps the element
        // shifted into slot i from being skipped.
        foreach(var menu in m_Menus.Values)
        {
            for(int i = 0; i < menu.FoodPairs.Count; i++)
            {
                var foodPair = menu.FoodPairs[i];
                foodPair.FoodA = m_Foods.Find(f => f.Name == foodPair.FoodNameA);
                foodPair.FoodB = m_Foods.Find(f => f.Name == foodPair.FoodNameB);
                if(foodPair.FoodA == null || foodPair.FoodB == null || foodPair.FoodA == foodPair.FoodB)
                {
                    Debug.Log("-- Unable to resolve Food Pair: " + foodPair.FoodNameA + "    " + foodPair.FoodNameB);
                    menu.FoodPairs.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Uses the active menu, so m_ActiveMenu must be set since the last Load or this throws
    /// NullReferenceException.
    /// </summary>
    public void GetFoodPair(out Food foodA, out Food foodB)
    {
        bool useMenu = true;
        if(useMenu)
        {
            m_ActiveMenu.GetFoodPair(out foodA, out foodB);
        }
        else
        {
            foodA = null;
            foodB = null;

            if( m_Foods.Count < 2 )
                return;

            Food[] validFoods = m_Foods.Where(f => GetTotalScore(f) >= 3.0f).ToArray();
            float minDiff = 2.0f;
            float percentDiff = 0.2f;

            foodA = validFoods[UnityEngine.Random.Range(0, validFoods.Length)];
            float foodAScore = GetTotalScore(foodA);
            float foodBScore;
            do
            {
                foodB = m_Foods[UnityEngine.Random.Range(0, m_Foods.Count)];
                foodBScore = GetTotalScore(foodB);
            }
            while(foodA == foodB || Mathf.Abs(foodAScore - foodBScore) < minDiff
                 || Mathf.Abs(1.0f - (foodAScore / foodBScore)) <= percentDiff);
        }

        // Random.Range(0, 2) returns 0 or 1, so the foods swap sides half the time.
        if(UnityEngine.Random.Range(0, 2) == 1)
        {
            // Swap
            Food t = foodA;
            foodA = foodB;
            foodB = t;
        }
    }

    /// <summary>
    /// Fat and carbs are inverted so less of them raises the total; energy is left out. Example:
    /// fat 0.5, protein 0.4, carbs 0.8, fiber 0.3, vitamins 0.2 give 0.5 + 0.4 + 0.2 + 0.3 + 0.2 =
    /// 1.6.
    /// </summary>
    public float GetTotalScore(Food food)
    {
        float score = 0.0f;

        score += (1.0f - GetFatScore(food));
        score += GetProteinScore(food);
        score += (1.0f - GetCarbsScore(food));
        score += GetFiberScore(food);
        score += GetVitaminsScore(food);

        return score;
    }

    /// <summary>
    /// Every score divides the amount by the target's Target, then by NormalizationPercent: 500
    /// calories, target 2000, NormalizationPercent 0.25 give 500 / 2000 / 0.25 = 1.0. A zero
    /// divisor yields infinity or NaN, and a null active target throws.
    /// </summary>
    public float GetEnergyScore(Food food)
    {
        return food.Calories / m_ActiveDailyTarget.Calories.Target / m_ActiveDailyTarget.NormalizationPercent;
    }

    public float GetCarbsScore(Food food)
    {
        return food.Carbs / m_ActiveDailyTarget.Carbs.Target / m_ActiveDailyTarget.NormalizationPercent;
    }

    public float GetVitaminsScore(Food food)
    {
        return food.Vitamins / m_ActiveDailyTarget.Vitamins.Target / m_ActiveDailyTarget.NormalizationPercent;
    }

    public float GetProteinScore(Food food)
    {
        return food.Protein / m_ActiveDailyTarget.Protein.Target / m_ActiveDailyTarget.NormalizationPercent;
    }

    public float GetFiberScore(Food food)
    {
        return food.Fiber / m_ActiveDailyTarget.Fiber.Target / m_ActiveDailyTarget.NormalizationPercent;
    }

    public float GetFatScore(Food food)
    {
        return food.Fat / m_ActiveDailyTarget.Fat.Target / m_ActiveDailyTarget.NormalizationPercent;
    }

}
