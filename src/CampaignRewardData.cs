/*
 * Integer coins, gems and three contract day values for one campaign day, each field tagged with
 * its CSV column and read with the integer importer.
 */
using UnityEngine;

public class CampaignRewardData
{
    [FromCSV("Day", Importer = typeof(IntImporter))]
    public int Day;
    [FromCSV("Coins", Importer = typeof(IntImporter))]
    public int Coins;
    [FromCSV("Gems", Importer = typeof(IntImporter))]
    public int Gems;
    [FromCSV("Contract1Day", Importer = typeof(IntImporter))]
    public int ContractDay1Reward;
    [FromCSV("Contract2Day", Importer = typeof(IntImporter))]
    public int ContractDay2Reward;
    [FromCSV("Contract3Day", Importer = typeof(IntImporter))]
    public int ContractDay3Reward;
}
