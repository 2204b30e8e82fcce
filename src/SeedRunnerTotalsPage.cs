/// <summary>
/// Has no members of its own; its type lets GetPage&lt;SeedRunnerTotalsPage&gt; find it.
/// </summary>
public class SeedRunnerTotalsPage : Page
{
}
