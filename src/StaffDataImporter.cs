/*
 * Display text for staff types, plus CSV-imported staff data that maps star ratings 1 to 5 to
 * values.
 */
using UnityEngine;

public static class StaffTypeExtension
{
    public static string xToString(this StaffType type)
    {
        // PersonalTrainer gets spaced text; any other type uses its enum name.
        return type == StaffType.PersonalTrainer ? "Personal Trainer" : type.ToString();
    }
}

public class StaffData
{
    [FromCSV("Position", Importer = typeof(EnumImporter))]
    public StaffType Type;

    [FromCSV("Effect", Importer = typeof(StringImporter))]
    public string Effect;

    [FromCSV("5-star", Importer = typeof(IntImporter))]
    public int Value5Star;

    [FromCSV("4-star", Importer = typeof(IntImporter))]
    public int Value4Star;

    [FromCSV("3-star", Importer = typeof(IntImporter))]
    public int Value3Star;

    [FromCSV("2-star", Importer = typeof(IntImporter))]
    public int Value2Star;

    [FromCSV("1-star", Importer = typeof(IntImporter))]
    public int Value1Star;

    public int GetValueForStar(int starLevel)
    {
        switch (starLevel)
        {
            case 5: return Value5Star;
            case 4: return Value4Star;
            case 3: return Value3Star;
            case 2: return Value2Star;
            case 1: return Value1Star;
            // Any level outside 1 to 5 throws.
            default: throw new UnityException($"Invalid star level {starLevel}");
        }
    }
}
