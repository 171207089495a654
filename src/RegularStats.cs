/*
 * Per-stat values with XP and levels. Adding XP can raise a stat by one level, and each public
 * change notifies OnChanged once.
 */
using System;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

[Serializable]
public class RegularStats
{
    [FromCSV("strength", Importer = typeof(IntImporter))]
    public int Strength;

    [FromCSV("speed", Importer = typeof(IntImporter))]
    public int Speed;

    [FromCSV("beauty", Importer = typeof(IntImporter))]
    public int Beauty;

    public int StrengthXP;
    public int StrengthLevel;

    public int SpeedXP;
    public int SpeedLevel;

    public int BeautyXP;
    public int BeautyLevel;

	private Subject<Unit> _onChangedSubject = new Subject<Unit>();

	/// <summary>
	/// Levels start at 1, which sets the first level target.
	/// </summary>
	public RegularStats()
	{
		StrengthLevel = 1;
		SpeedLevel = 1;
		BeautyLevel = 1;
	}

	[JsonIgnore]
	public IObservable<Unit> OnChanged
	{
		get
		{
			return _onChangedSubject;
		}
	}

	public void UsedEquipment(GymEquipment gymEquipment)
    {
        AddStrengthXP(gymEquipment.StrengthXpChangeOnUse);
        AddSpeedXP(gymEquipment.SpeedXpChangeOnUse);
        AddBeautyXP(gymEquipment.BeautyXpChangeOnUse);
		// One notification after all three stats are updated.
		_onChangedSubject.OnNext(Unit.Default);
	}

    public void AddXpTo(StatName stat, int xp)
    {
        switch (stat)
        {
            case StatName.Strength:
                AddStrengthXP(xp);
                break;
            case StatName.Beauty:
                AddBeautyXP(xp);
                break;
            case StatName.Speed:
                AddSpeedXP(xp);
                break;
        }
		// An unknown stat adds nothing but still notifies.
		_onChangedSubject.OnNext(Unit.Default);
	}

	private void AddStrengthXP(int xp)
    {
        // At most one level per call, with the excess carried. At level 1 the target is 11, so
        // holding 5 XP and adding 20 gives level 2 with 14 XP left.
        StrengthXP += xp;
        int targer = GetLevelTarget(StatName.Strength);
        if (StrengthXP >= targer)
        {
            Strength++;
            StrengthLevel++;
            StrengthXP -= targer;
        }
    }

    private void AddSpeedXP(int xp)
    {
        SpeedXP += xp;
        int targer = GetLevelTarget(StatName.Speed);

        if (SpeedXP >= targer)
        {
            Speed++;
            SpeedLevel++;
            SpeedXP -= targer;
        }
    }

    private void AddBeautyXP(int xp)
    {
        BeautyXP += xp;
        int targer = GetLevelTarget(StatName.Beauty);

        if (BeautyXP >= targer)
        {
            Beauty++;
            BeautyLevel++;
            BeautyXP -= targer;
        }
    }

    public int GetStat(StatName compStat)
    {
        switch (compStat)
        {
            case StatName.Strength: return Strength;
            case StatName.Speed: return Speed;
            case StatName.Beauty: return Beauty;
            default:
                // Unlike GetLevelTarget, which falls back to level 1, this throws for an unknown
                // stat.
                throw new UnityException("Wrong stat " + compStat);
        }

    }

    public override string ToString()
    {
        return string.Format("Strength {0} Speed {1} Beauty {2}", Strength, Speed, Beauty);
    }
    
    public int GetLevelTarget(StatName statName)
    {
        float level = 1;
        switch (statName)
        {
            case StatName.Strength:
                level = StrengthLevel;
                break;
            case StatName.Speed:
                level = SpeedLevel;
                break;
            case StatName.Beauty:
                level = BeautyLevel;
                break;
        }
        // Target = 10 + 1.225^level, truncated: level 1 gives 11, and level 10 gives about 17.
        return (int)(10 + Mathf.Pow(1.225f, level));
    }
}
