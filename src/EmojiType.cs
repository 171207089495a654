/// <summary>
/// Seven emoji kinds, valued zero to six, from happy to sad.
/// </summary>
public enum EmojiType
{
    Happy = 0,
    Angry = 1,
    InLove = 2,
    Tired = 3,
    Steaming = 4,
    Trophy = 5,
    Sad = 6,
}
