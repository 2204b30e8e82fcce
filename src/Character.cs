/// <summary>
/// Two characters, with DocBohdie as the default value 0.
/// </summary>
public enum Character
{
    DocBohdie,
    DirectorScarlett
}
