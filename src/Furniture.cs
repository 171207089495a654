/*
 * Equipment with a flavour read from a number and a retention chance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Furniture", menuName = "Entity/Furniture")]
public class Furniture : Equipment
{
    [FromCSV("flavor", Importer = typeof(EnumFromNumImporter))]
    public FurnitureFlavors Flavour;
    
    [FromCSV("retention", Importer = typeof(IntImporter))]
    public int RetentionChance;
}
