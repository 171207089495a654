/// <summary>
/// Training styles, with Normal first and therefore the default.
/// </summary>
public enum TrainingStyle
{
    Normal,
    Intense,
    Harsh
}
