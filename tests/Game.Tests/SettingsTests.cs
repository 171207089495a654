/*
 * Creates a SettingsService directly after Engine.Reset, without booting the game, and checks the
 * values it reads from the settings files: gym equipment rows and the BuildSettings and
 * LevelXPSettings assets. The last assertion shows that Load returns the same instance on a second
 * call, so an asset changed after loading is the one every later Load returns.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;

public class SettingsTests
{
    [SetUp]
    public void SetUp()
    {
        Engine.Reset();
    }

    [Test]
    public void GymEquipmentComesFromItsTemplateAndTableRow()
    {
        var settings = new SettingsService();

        // BenchPress costs coins only, while YogaMat below costs gems only.
        var benchPress = settings.GetGymEquipment().Single(e => e.Name == "BenchPress");
        Assert.AreEqual(100, benchPress.Purchasable.CoinsCost);
        Assert.AreEqual(0, benchPress.Purchasable.GemsCost);
        Assert.AreEqual(5f, benchPress.Usable.UseTime);
        Assert.AreEqual(-2, benchPress.Usable.StaminaChange.Value);
        Assert.AreEqual(StatName.Strength, benchPress.CompetitionStat);
        Assert.IsNotNull(benchPress.Prefab);

        var yogaMat = settings.GetGymEquipment().Single(e => e.Name == "YogaMat");
        Assert.AreEqual(20, yogaMat.Purchasable.GemsCost);
        Assert.AreEqual(0, yogaMat.Purchasable.CoinsCost);
    }

    [Test]
    public void SettingsAssetsHoldTheirFileValuesAndAreInitialisedOnce()
    {
        var settings = new SettingsService();

        Assert.IsFalse(settings.Load<BuildSettings>().FPSCounter);
        Assert.AreEqual(30f, settings.Load<BuildSettings>().RequestsTimeoutTime);
        var levelXp = settings.Load<LevelXPSettings>();
        // Index 1 holds level 2's need, 300, which the gym HUD shows as the experience target.
        Assert.AreEqual(300, levelXp.LevelXP[1]);
        Assert.AreSame(levelXp, settings.Load<LevelXPSettings>());
    }
}
