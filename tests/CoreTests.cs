/*
 * Drives Core, the scene's food and user singleton, through two scenarios. The first adds foods
 * and reads back each nutrient as a fraction of its maximum, the count of nutrients inside their
 * band, and the overeating flag. The second configures users by id and checks which ids are stored
 * and which name is reported. Both start the game scene and reset Core first, because
 * Core.Instance outlives a single test.
 */
using Xunit;

/// <summary>
/// Core's nutrition and user records, on the game's scene with the shipped food data.
/// </summary>
public class CoreTests : SceneTest
{
    [Fact]
    public void FoodAddsAsAFractionOfTheMaximumAndFitnessCountsNutrientsInTheirBand()
    {
        GameScene.Start();
        Core core = Core.Instance;
        core.ResetFood();

        // Carbs 15 reading 0.15 and fat 5 reading 0.1 put the maxima at 100 and 50; two nutrients
        // in band give level 2, and fitness 0.4 is that level over five nutrients.
        core.AddFood(new Food { Carbs = 15, Fat = 5, Protein = 8, Fiber = 6, Vitamins = 30 });
        Assert.Equal(0.15f, core.Carbs, 4);
        Assert.Equal(0.1f, core.Fat, 4);
        Assert.Equal(2, core.FitnessLevel);
        Assert.Equal(0.4f, core.Fitness, 4);
        Assert.False(core.Overeaten);

        // After the second food all five nutrients are in band, so the level reaches 5.
        core.AddFood(new Food { Carbs = 30, Fat = 6, Protein = 12, Fiber = 2, Vitamins = 10 });
        Assert.Equal(5, core.FitnessLevel);

        // Huge amounts clamp carbs at 1 without setting Overeaten, while the level falls to 1.
        core.AddFood(new Food { Carbs = 500, Fat = 500, Protein = 500, Fiber = 500 });
        Assert.Equal(1f, core.Carbs);
        Assert.False(core.Overeaten);
        Assert.Equal(1, core.FitnessLevel);

        // Thirty more vitamins is what flips Overeaten, and with it the level drops to 0.
        core.AddFood(new Food { Vitamins = 30 });
        Assert.True(core.Overeaten);
        Assert.Equal(0, core.FitnessLevel);
    }

    [Fact]
    public void UsersAreConfiguredByIdAndOnlyTheActiveOneIsNamed()
    {
        GameScene.Start();
        Core core = Core.Instance;
        core.ClearUser();

        // A negative id and an empty name are both refused, so neither id exists afterwards.
        core.ConfigureUser(-1, "Nobody");
        core.ConfigureUser(41, "");
        Assert.False(core.UserExists(-1) || core.UserExists(41));

        core.ConfigureUser(42, "Zed");
        Assert.True(core.UserExists(42));
        // A configured but inactive user still reports no name.
        Assert.Null(core.UserName);

        core.SetActiveUser(42);
        Assert.Equal("Zed", core.UserName);
        // Reconfiguring the active id renames it at once.
        core.ConfigureUser(42, "Zoe");
        Assert.Equal("Zoe", core.UserName);

        // A negative id leaves the active user at 42, while the unconfigured 43 is accepted and
        // gets the fallback name.
        core.SetActiveUser(-5);
        Assert.Equal(42, core.UserId);
        core.SetActiveUser(43);
        Assert.Equal("Unknown Player", core.UserName);
        Assert.Equal(43, core.UserId);
    }
}
