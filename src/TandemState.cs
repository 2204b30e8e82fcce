/// <summary>
/// Has a single value, None, which is also its default.
/// </summary>
public enum TandemState
{
    None
}
