/// <summary>
/// Top, Bottom, Left and Right slide from and to that screen edge; RightToLeft comes in from the
/// right and leaves to the left; Fade changes the alpha of a CanvasGroup.
/// </summary>
public enum TransitionType
{
    Top,
    Bottom,
    Left,
    Right,
    Fade,
    RightToLeft
}
