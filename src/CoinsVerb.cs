/// <summary>
/// Classifies why a coin balance changed; ICoinsService passes it with coin changes and additions.
/// </summary>
public enum CoinsVerb
{
    Earn = 0,
    Reward = 1,
    Spent = 2,
}
