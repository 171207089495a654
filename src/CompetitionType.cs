/// <summary>
/// The two competition scopes, municipal and international, used to look up competitions.
/// </summary>
public enum CompetitionType
{
    Municipal = 0,
    International = 1,
}
