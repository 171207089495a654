/// <summary>
/// The two customer sexes, taken by name generation and portrait rendering.
/// </summary>
public enum CustomerSex
{
    Male = 0,
    Female = 1,
}
