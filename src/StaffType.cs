/// <summary>
/// The five staff roles, with Barista first at 0.
/// </summary>
public enum StaffType
{
    Barista,
    Masseuse,
    PersonalTrainer,
    Receptionist,
    Janitor
}
