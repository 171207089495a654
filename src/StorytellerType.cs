/// <summary>
/// Storyteller kinds, with None at 0 as the default.
/// </summary>
public enum StorytellerType
{
    None, 
    Male1,
    Female1
}
