/*
 * Fills a per-level XP array at runtime from the XP data list, in row order.
 */
using System.Linq;
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelXP", menuName = "Settings/LevelXP")]
public class LevelXPSettings : GymWorld.Settings
{
    public int[] LevelXP { get; private set; }

    public override void Init(ISettingsService service)
    {
        var levelXpList = service.LoadDataList("Data/CSV/XP");
        LevelXP = new int[levelXpList.Count];

        for (var i = 0; i < levelXpList.Count; i++)
        {
            var currentList = levelXpList[i];
            var xpNeeded = currentList.Where(d => d.ColumnName == "xp needed").FirstOrDefault();
            // int.Parse throws on non-integer text. Rows reading 100 then 250 give LevelXP [100,
            // 250].
            LevelXP[i] = int.Parse(xpNeeded.Data);
        }
    }
}
