/*
 * One attract option: unlock level, price, strength, speed and beauty values, whether the player
 * created it, and nested RegularMetaData with an id and stars.
 */
using System;

[Serializable]
public class RegularShopAttractOption
{
    [FromCSV("level", Importer = typeof(IntImporter))]
    public int LevelUnlock;
    
    [FromCSV("price", Importer = typeof(IntImporter))]
    public int Cost;
    
    [FromCSV("strength", Importer = typeof(IntImporter))]
    public int Strength;
    
    [FromCSV("speed", Importer = typeof(IntImporter))]
    public int Speed;
    
    [FromCSV("beauty", Importer = typeof(IntImporter))]
    public int Beauty;

    [FromCSV("created", Importer = typeof(BoolImporter))]
    public bool PlayerCreated;
    
    [FromCSV(NestedObject = true)]
    public RegularMetaData RegularShopData;
}
