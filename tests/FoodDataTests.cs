/*
 * Loads FoodData from an XML file that each test writes to a new temporary folder, holding the
 * test's own daily targets and menus plus three fixed foods, then checks menu drawing, name
 * fallback and per-nutrient scores. Load writes the file, points a fresh FoodData at it and calls
 * Load. Draw takes one pair and returns its names in sorted order, so a pair reads the same
 * whichever side each food landed on.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// FoodData read from a file of its own: targets, menus, foods and scores.
/// </summary>
public class FoodDataTests : SceneTest
{
    /// <summary>
    /// A has every nutrient and a serving size; B has only carbs and C only fat.
    /// </summary>
    const string Foods = @"<Foods>
      <Food><Overview name='A' servingSize='1 cup'/><Serving carbs='10' fat='5' protein='4.0' fiber='2' vitamins='8'/></Food>
      <Food><Overview name='B'/><Serving carbs='20'/></Food>
      <Food><Overview name='C'/><Serving fat='20'/></Food>
    </Foods>";

    FoodData Load(string xml)
    {
        // Each call gets its own folder, so a load never sees another test's file.
        string path = Path.Combine(GameProcess.NewFolder(), "FoodData.xml");
        File.WriteAllText(path, "<FoodData>" + xml + Foods + "</FoodData>");
        FoodData data = Make("FoodData").AddComponent<FoodData>();
        data.FoodDataFileName = path;
        data.Load();
        return data;
    }

    static string Draw(FoodData data)
    {
        Food a, b;
        data.GetFoodPair(out a, out b);
        return string.Join("", new[] { a.Name, b.Name }.OrderBy(n => n));
    }

    [Fact]
    public void MenuDropsUnresolvedPairsAndDrawsEveryPairOnceBeforeRefilling()
    {
        // Of five pairs, the one naming a missing food and the one pairing C with itself are
        // expected to be dropped, leaving AB, AC and BC.
        FoodData data = Load(@"<Menu name='default' randomize='true'>
            <FoodPair foodA='A' foodB='B'/><FoodPair foodA='A' foodB='Missing'/><FoodPair foodA='C' foodB='C'/>
            <FoodPair foodA='A' foodB='C'/><FoodPair foodA='B' foodB='C'/></Menu>");
        data.SetActiveMenu("default");

        // Three rounds: each draws every remaining pair exactly once, in any order, before the
        // menu refills.
        for (int round = 0; round < 3; round++)
        {
            Assert.Equal(new[] { "AB", "AC", "BC" }, new[] { Draw(data), Draw(data), Draw(data) }.OrderBy(p => p));
        }
    }

    [Fact]
    public void UnknownNamesFallBackToDefaultThenToTheFirst()
    {
        FoodData data = Load(@"<DailyTarget name='light'><Carbs target='1'/></DailyTarget>
            <DailyTarget name='Default'><Carbs target='2'/></DailyTarget>
            <Menu name='first'><FoodPair foodA='A' foodB='C'/></Menu>
            <Menu name='DEFAULT'><FoodPair foodA='A' foodB='B'/></Menu>");

        // Names match without regard to case, so LIGHT finds light.
        data.SetActiveDailyTarget("LIGHT");
        Assert.Equal("light", data.ActiveDailyTarget.Name);
        // An unknown target or menu falls back to the one named default in any case: Default and
        // DEFAULT here.
        data.SetActiveDailyTarget("unknown");
        Assert.Equal("Default", data.ActiveDailyTarget.Name);
        data.SetActiveMenu("unknown");
        Assert.Equal("AB", Draw(data));

        // With no default present, the first one defined is used.
        data = Load(@"<DailyTarget name='light'></DailyTarget><Menu name='first'><FoodPair foodA='A' foodB='C'/></Menu>");
        data.SetActiveDailyTarget("unknown");
        Assert.Equal("light", data.ActiveDailyTarget.Name);
        data.SetActiveMenu("unknown");
        Assert.Equal("AC", Draw(data));
    }

    [Fact]
    public void ScoresAreFractionsOfTheTargetWithFatAndCarbsCountingAgainstUnderAnyLocale()
    {
        // A culture whose decimal separator is a comma, set only while the file loads, so values
        // such as 0.5 and 4.0 must still parse with a point.
        CultureInfo commaDecimals = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        commaDecimals.NumberFormat.NumberDecimalSeparator = ",";
        commaDecimals.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = commaDecimals;
        FoodData data = Load(@"<DailyTarget name='default' normalizationPercent='0.5'>
            <Carbs target='40' maximum='100'/><Fat target='20' maximum='50'/><Protein target='20' maximum='40'/>
            <Fiber target='10' maximum='20'/><Vitamins target='20' maximum='40'/></DailyTarget>
            <Menu name='default'><FoodPair foodA='A' foodB='B'/></Menu>");
        // Restored straight after loading, so the asserts and later tests run under the invariant
        // culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        data.SetActiveDailyTarget("default");
        data.SetActiveMenu("default");
        Food a, b;
        data.GetFoodPair(out a, out b);
        // The pair's order is not fixed, so A is picked by name.
        Food food = a.Name == "A" ? a : b;

        Assert.Equal("1 cup", food.ServingSize);
        Assert.Equal(0.5f, data.GetCarbsScore(food), 3);
        Assert.Equal(0.5f, data.GetFatScore(food), 3);
        // With normalizationPercent 0.5, protein 4/20 = 0.2 becomes 0.4 and vitamins 8/20 = 0.4
        // becomes 0.8; carbs and fat are both expected at 0.5.
        Assert.Equal(0.4f, data.GetProteinScore(food), 3);
        Assert.Equal(0.8f, data.GetVitaminsScore(food), 3);
        // The total is the sum of the five scores, with fiber's 2/10 giving 0.4.
        Assert.Equal(0.5f + 0.4f + 0.5f + 0.4f + 0.8f, data.GetTotalScore(food), 3);
    }
}
