/*
 * Integer level, crowns cost and regulars cap for one ascension level, each field tagged with its
 * CSV column.
 */
using UnityEngine;

public class AscensionLevelData
{
    [FromCSV("Ascension Level", Importer = typeof(IntImporter))]
    public int Level;
    
    [FromCSV("Crowns Cost", Importer = typeof(IntImporter))]
    public int CrownsCost;
    
    [FromCSV("Max Regulars", Importer = typeof(IntImporter))]
    public int MaxRegulars;
}
