/*
 * Gem rewards read from the municipal and international columns.
 */
using UnityEngine;

public class CompetitionRewardData
{
    [FromCSV("Municipal", Importer = typeof(IntImporter))]
    public int MunicipalGemReward;
    [FromCSV("International", Importer = typeof(IntImporter))]
    public int InternationalGemReward;
}
