/// <summary>
/// Generates names by sex and tracks reservations through reserve and unreserve calls.
/// </summary>
public interface INameService : IService, IInitializable
{
    string GenerateName(CustomerSex sex);
    void ReserveName(string name);
    void UnreserveName(string name);
}
