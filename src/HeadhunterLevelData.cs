/*
 * Per-level integer values for the 5-, 4-, 3- and 2-star columns; Serializable lets Unity store it
 * inside serialized data.
 */
using System;
using UnityEngine;

[Serializable]
public class HeadhunterLevelData
{
    [FromCSV("Level", Importer = typeof(IntImporter))]
    public int Level;
    
    [FromCSV("5-star", Importer = typeof(IntImporter))]
    public int Odds5Star;
    
    [FromCSV("4-star", Importer = typeof(IntImporter))]
    public int Odds4Star;
    
    [FromCSV("3-star", Importer = typeof(IntImporter))]
    public int Odds3Star;
    
    [FromCSV("2-star", Importer = typeof(IntImporter))]
    public int Odds2Star;
}
