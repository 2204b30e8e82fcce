/// <summary>
/// Raised with the page whose state changed.
/// </summary>
public delegate void PageEventHandler(Page page);
