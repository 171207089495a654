/// <summary>
/// Eleven speech bubble kinds, valued zero to ten, covering customer preferences, complaints,
/// wants, moods and wrong tasks.
/// </summary>
public enum ComicsBubbleType
{
    EquipmentPreferrence = 0,
    DissatisfactionNoEquipment = 1,
    DissatisfactionNoFurniture = 2,
    Satisfied = 3,
    DissatisfactionCustomerNotAssigned = 4,
    NeedRest = 5,
    WantToTrain = 6,
    WantToCompete = 7,
    NotEnoughStamina = 8,
    SadFace = 9,
    WrongCustomerTask = 10,
}
