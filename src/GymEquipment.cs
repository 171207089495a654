/*
 * Equipment that gives a coin reward and strength, speed and beauty XP changes on each use, plus
 * the stat it counts for in competitions.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "GymEquipment", menuName = "Entity/GymEquipment")]
public class GymEquipment : Equipment
{
    [FromCSV("gold", Importer = typeof(IntImporter))]
    public int CoinRewardOnUse;

    [FromCSV("strength", Importer = typeof(IntImporter))]
    public int StrengthXpChangeOnUse;
    [FromCSV("speed", Importer = typeof(IntImporter))]
    public int SpeedXpChangeOnUse;
    [FromCSV("beauty", Importer = typeof(IntImporter))]
    public int BeautyXpChangeOnUse;

    [FromCSV("competition stat", Importer = typeof(EnumImporter))]
    public StatName CompetitionStat;
}
