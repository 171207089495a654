/*
 * Rewards for one level's three quests and the overall quest. Each quest column is named twice,
 * once with the coin importer and once with the gem importer, so one cell fills both the coin
 * field and the gem field of that quest.
 */
using UnityEngine;

public class DailyQuestRewardData
{
    [FromCSV("Level", Importer = typeof(IntImporter))]
    public int Level;

    [FromCSV("Q1", Importer = typeof(CoinCostImporter))]
    public int Q1CoinsReward;

    [FromCSV("Q1", Importer = typeof(GemCostImporter))]
    public int Q1GemsReward;

    [FromCSV("Q2", Importer = typeof(CoinCostImporter))]
    public int Q2CoinsReward;

    [FromCSV("Q2", Importer = typeof(GemCostImporter))]
    public int Q2GemsReward;

    [FromCSV("Q3", Importer = typeof(CoinCostImporter))]
    public int Q3CoinsReward;

    [FromCSV("Q3", Importer = typeof(GemCostImporter))]
    public int Q3GemsReward;

    [FromCSV("Qoverall", Importer = typeof(CoinCostImporter))]
    public int QOverallCoinsReward;

    [FromCSV("Qoverall", Importer = typeof(GemCostImporter))]
    public int QOverallGemsReward;
}
