// Stand-in for the game's GameSparks backend: competitions. For every level bracket (levels 1-5,
// 6-10, ...) the server runs one Municipal and one International competition per stat (Strength,
// Speed, Beauty) in back-to-back rounds of Settings.MunicipalDuration / InternationalDuration counted
// from 2018-01-01 UTC; a new round (new id "<Type>-<Stat>-L<bracket>-<round>") starts when one ends.
//   COMPETITIONS_GET (LEVEL)      -> competitions [{id, type, equipment (the stat's name), endTime
//                                    (ISO 8601 UTC), result, and, once joined, regularName,
//                                    playAttempts, purchasedAttempts}]
//   COMPETITIONS_JOIN (COMP {id, regularName, result?, playAttempts?, purchasedAttempts?})
//                                 -> records or updates the player's entry in a running round
//   COMPETITION_GET_RESULT (ID)   -> compType, ranking [{displayName, regularName, result, ownResult}]
//                                    of every player's entry plus opponents generated from the id,
//                                    best result first
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks
{
    public static partial class GameSparksServer
    {
        private const int LevelsPerBracket = 5;
        private const int OpponentsPerCompetition = 9;
        private static readonly DateTime ScheduleStart = new DateTime(2018, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly string[] CompetitionTypes = { "Municipal", "International" };
        private static readonly string[] CompetitionStats = { "Strength", "Speed", "Beauty" };

        private static JObject GetCompetitions(PlayerRecord player, int level)
        {
            int bracket = (Math.Max(level, 1) - 1) / LevelsPerBracket + 1;
            var competitions = new JArray();
            foreach (string type in CompetitionTypes)
            {
                foreach (string stat in CompetitionStats)
                {
                    long number = (Now - ScheduleStart).Ticks / RoundLength(type).Ticks;
                    var round = new Round(type, stat, bracket, number);
                    CompetitionEntry entry = State.CompetitionEntries.FirstOrDefault(e => e.CompetitionId == round.Id && e.PlayerId == player.Id);

                    var competition = new JObject
                    {
                        ["id"] = round.Id,
                        ["type"] = type,
                        ["equipment"] = stat,
                        ["endTime"] = round.End.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture),
                        ["result"] = entry == null ? 0 : entry.Result,
                    };
                    if (entry != null)
                    {
                        competition["regularName"] = entry.RegularName;
                        if (entry.PlayAttempts != null)
                        {
                            competition["playAttempts"] = entry.PlayAttempts.Value;
                        }

                        if (entry.PurchasedAttempts != null)
                        {
                            competition["purchasedAttempts"] = entry.PurchasedAttempts.Value;
                        }
                    }

                    competitions.Add(competition);
                }
            }

            return ScriptData(new JObject { ["competitions"] = competitions });
        }

        private static JObject JoinCompetition(PlayerRecord player, GSData competition)
        {
            Round round = competition == null ? null : Round.Parse(competition.GetString("id"));
            if (round == null)
            {
                return Error("error", "UNKNOWN_COMPETITION");
            }

            if (round.End <= Now)
            {
                return Error("error", "COMPETITION_ENDED");
            }

            string regularName = competition.GetString("regularName");
            if (string.IsNullOrEmpty(regularName))
            {
                return Error("error", "NO_REGULAR");
            }

            CompetitionEntry entry = State.CompetitionEntries.FirstOrDefault(e => e.CompetitionId == round.Id && e.PlayerId == player.Id);
            if (entry == null)
            {
                entry = new CompetitionEntry { CompetitionId = round.Id, PlayerId = player.Id };
                State.CompetitionEntries.Add(entry);
            }

            entry.RegularName = regularName;
            entry.Result = competition.GetInt("result") ?? entry.Result;
            entry.PlayAttempts = competition.GetInt("playAttempts") ?? entry.PlayAttempts;
            entry.PurchasedAttempts = competition.GetInt("purchasedAttempts") ?? entry.PurchasedAttempts;
            Save();

            return ScriptData(new JObject { ["id"] = round.Id, ["result"] = entry.Result });
        }

        private static JObject GetCompetitionResult(PlayerRecord player, string competitionId)
        {
            Round round = Round.Parse(competitionId);
            if (round == null)
            {
                return Error("error", "UNKNOWN_COMPETITION");
            }

            var ranking = new List<JObject>(Opponents(round));
            foreach (CompetitionEntry entry in State.CompetitionEntries.Where(e => e.CompetitionId == round.Id))
            {
                PlayerRecord owner = State.Players.First(p => p.Id == entry.PlayerId);
                ranking.Add(Placement(owner.DisplayName, entry.RegularName, entry.Result, owner == player));
            }

            var ranked = ranking.OrderByDescending(p => (int)p["result"]).ThenBy(p => (string)p["displayName"], StringComparer.Ordinal);
            return ScriptData(new JObject { ["compType"] = round.Type, ["ranking"] = new JArray(ranked) });
        }

        // The other gyms in a round: names from the name list and results that grow with the level
        // bracket (International doubled), all drawn from a generator seeded with the round's id.
        private static IEnumerable<JObject> Opponents(Round round)
        {
            var random = new Random(StableHash(round.Id));
            int scale = round.Bracket * (round.Type == "International" ? 2 : 1);
            for (int i = 0; i < OpponentsPerCompetition; i++)
            {
                bool female = random.Next(2) == 0;
                List<string> given = female ? FemaleGivenNames : MaleGivenNames;
                string displayName = given[random.Next(given.Count)] + " " + Surnames[random.Next(Surnames.Count)];
                string regularName = given[random.Next(given.Count)] + " " + Surnames[random.Next(Surnames.Count)];
                yield return Placement(displayName, regularName, random.Next(10 * scale, 40 * scale + 1), false);
            }
        }

        private static JObject Placement(string displayName, string regularName, int result, bool own)
        {
            return new JObject
            {
                ["displayName"] = displayName,
                ["regularName"] = regularName,
                ["result"] = result,
                ["ownResult"] = own,
            };
        }

        private static TimeSpan RoundLength(string type)
        {
            return type == "International" ? Settings.InternationalDuration : Settings.MunicipalDuration;
        }

        // FNV-1a over the text: the same seed on every run.
        private static int StableHash(string text)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in text)
                {
                    hash = (hash ^ c) * 16777619;
                }

                return (int)hash;
            }
        }

        private class Round
        {
            public readonly string Type;
            public readonly string Stat;
            public readonly int Bracket;
            public readonly long Number;

            public Round(string type, string stat, int bracket, long number)
            {
                Type = type;
                Stat = stat;
                Bracket = bracket;
                Number = number;
            }

            public string Id
            {
                get { return string.Format(CultureInfo.InvariantCulture, "{0}-{1}-L{2}-{3}", Type, Stat, Bracket, Number); }
            }

            public DateTime End
            {
                get { return ScheduleStart + TimeSpan.FromTicks(RoundLength(Type).Ticks * (Number + 1)); }
            }

            public static Round Parse(string id)
            {
                string[] parts = (id ?? "").Split('-');
                int bracket;
                long number;
                if (parts.Length != 4 || !CompetitionTypes.Contains(parts[0]) || !CompetitionStats.Contains(parts[1])
                    || !parts[2].StartsWith("L") || !int.TryParse(parts[2].Substring(1), out bracket) || !long.TryParse(parts[3], out number))
                {
                    return null;
                }

                return new Round(parts[0], parts[1], bracket, number);
            }
        }
    }
}
