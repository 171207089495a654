// Stand-in for the game's GameSparks backend: the Cloud Code behind each LogEventRequest key the game
// sends. Successful answers carry "scriptData"; failures an "error" object.
//   LOADGAME            -> saveGame (text of the newest save upload), version (its ClientVersion), playerData {}
//   HAS_SAVEGAME        -> lastSaveGame-saga {id, ts (Unix ms)} of the newest save upload, if any
//   GET_SERVER_TIME     -> time (server clock, Unix ms)
//   GET_FEATURES        -> features {rushhour, dirtday}: forced values, else Settings.DefaultFeatures
//   FORCE_FEATURES      -> FEATURE {name: bool...} forced for the player; answers features
//   GET_NAME_DB         -> namedb {maleGiven, maleSurnames, femaleGiven, femaleSurnames}
//   VERSION_CHECK       -> versionCheck: APP_VERSION and APP_VERSION_CODE against Settings minimums
//   CHECK_REPORT_PULL   -> shouldPullReport: true once after PullReport(userId)
//   COMPETITIONS_GET, COMPETITIONS_JOIN, COMPETITION_GET_RESULT -> see Competitions.cs
//   DELETE_USER         -> USERID's account and data removed
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks
{
    public static partial class GameSparksServer
    {
        private static JObject LogEvent(GSData request, PlayerRecord player)
        {
            switch (request.GetString("eventKey"))
            {
                case "LOADGAME":
                    return LoadGame(player);
                case "HAS_SAVEGAME":
                    return HasSaveGame(player);
                case "GET_SERVER_TIME":
                    return ScriptData(new JObject { ["time"] = ToUnixMilliseconds(Now) });
                case "GET_FEATURES":
                    return ScriptData(new JObject { ["features"] = Features(player) });
                case "FORCE_FEATURES":
                    return ForceFeatures(request, player);
                case "GET_NAME_DB":
                    return ScriptData(new JObject { ["namedb"] = NameDb() });
                case "VERSION_CHECK":
                    return ScriptData(new JObject { ["versionCheck"] = VersionIsSupported(request.GetString("APP_VERSION"), request.GetInt("APP_VERSION_CODE") ?? 0) });
                case "CHECK_REPORT_PULL":
                    return CheckReportPull(player);
                case "COMPETITIONS_GET":
                    return GetCompetitions(player, request.GetInt("LEVEL") ?? 1);
                case "COMPETITIONS_JOIN":
                    return JoinCompetition(player, request.GetGSData("COMP"));
                case "COMPETITION_GET_RESULT":
                    return GetCompetitionResult(player, request.GetString("ID"));
                case "DELETE_USER":
                    return DeleteUser(request.GetString("USERID"));
                default:
                    return Error("eventKey", "INVALID");
            }
        }

        private static JObject ScriptData(JObject data)
        {
            return new JObject { ["scriptData"] = data };
        }

        private static JObject LoadGame(PlayerRecord player)
        {
            UploadRecord save = LatestSave(player);
            if (save == null)
            {
                return Error("error", "NO_SAVEGAME");
            }

            string saveGame = File.ReadAllText(UploadFilePath(save.Id));
            var data = new JObject { ["saveGame"] = saveGame, ["playerData"] = new JObject() };
            try
            {
                var version = JObject.Parse(saveGame)["ClientVersion"];
                if (version != null)
                {
                    data["version"] = version;
                }
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // Not a JSON save: answered without a version.
            }

            return ScriptData(data);
        }

        private static JObject HasSaveGame(PlayerRecord player)
        {
            UploadRecord save = LatestSave(player);
            var data = new JObject();
            if (save != null)
            {
                data["lastSaveGame-saga"] = new JObject { ["id"] = save.Id, ["ts"] = ToUnixMilliseconds(save.Time) };
            }

            return ScriptData(data);
        }

        private static JObject Features(PlayerRecord player)
        {
            var features = new JObject();
            foreach (KeyValuePair<string, bool> feature in Settings.DefaultFeatures)
            {
                features[feature.Key] = feature.Value;
            }

            foreach (KeyValuePair<string, bool> feature in player.ForcedFeatures)
            {
                features[feature.Key] = feature.Value;
            }

            return features;
        }

        private static JObject ForceFeatures(GSData request, PlayerRecord player)
        {
            GSData forced = request.GetGSData("FEATURE");
            if (forced == null)
            {
                return Error("FEATURE", "REQUIRED");
            }

            foreach (string name in forced.BaseData.Keys)
            {
                bool? on = forced.GetBoolean(name);
                if (on != null)
                {
                    player.ForcedFeatures[name] = on.Value;
                }
            }

            Save();
            return ScriptData(new JObject { ["features"] = Features(player) });
        }

        private static bool VersionIsSupported(string appVersion, int versionCode)
        {
            return CompareVersions(appVersion, Settings.MinimumAppVersion) >= 0 && versionCode >= Settings.MinimumVersionCode;
        }

        // Compares dotted version numbers part by part ("1.10" > "1.9"); missing parts count as 0.
        private static int CompareVersions(string a, string b)
        {
            int[] left = VersionParts(a);
            int[] right = VersionParts(b);
            for (int i = 0; i < Math.Max(left.Length, right.Length); i++)
            {
                int difference = (i < left.Length ? left[i] : 0) - (i < right.Length ? right[i] : 0);
                if (difference != 0)
                {
                    return difference;
                }
            }

            return 0;
        }

        private static int[] VersionParts(string version)
        {
            return (version ?? "0").Split('.')
                .Select(part => new string(part.TakeWhile(char.IsDigit).ToArray()))
                .Select(digits => digits.Length == 0 ? 0 : int.Parse(digits))
                .ToArray();
        }

        private static JObject CheckReportPull(PlayerRecord player)
        {
            bool pull = player.ReportPullRequested;
            if (pull)
            {
                player.ReportPullRequested = false;
                Save();
            }

            return ScriptData(new JObject { ["shouldPullReport"] = pull });
        }
    }
}
