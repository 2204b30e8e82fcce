/// <summary>
/// Handler with no arguments and no result, used for exercise events.
/// </summary>
public delegate void ExerciseEventHandler();
