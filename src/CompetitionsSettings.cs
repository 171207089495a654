/*
 * Groups competition entry values: the automatic entry type, its timing and level, and the gem
 * costs of a second and third play attempt.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "Competitions", menuName = "Settings/Competitions")]
public class CompetitionsSettings : GymWorld.Settings
{
    public CompetitionType AutoEnterCompetitionType;
    public int FirstPlayAttemptDivider = 50;
    public int FirstPlayAttemptAddition = 50;
    public int SecondPlayAttemptGemsCost = 8;
    public int ThirdPlayAttemptGemsCost = 15;
    public int AutoEnterBeforeCompetitionEndInMinutes = 240;
    public int AutoEnterAfterLevel = 5;
}
