/// <summary>
/// Handler that receives a Minigame and returns nothing.
/// </summary>
public delegate void MinigameEventHandler(Minigame minigame);
