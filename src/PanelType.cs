/// <summary>
/// Two sides, with Left as the default value 0.
/// </summary>
public enum PanelType
{
    Left,
    Right
}
