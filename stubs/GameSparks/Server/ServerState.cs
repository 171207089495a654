// Stand-in for the game's GameSparks backend: the data it keeps (players, sessions, uploads,
// competition entries, redeemed purchases), saved as <DataPath>/state.json.
using System.Collections.Generic;

namespace GameSparks
{
    internal class ServerState
    {
        public List<PlayerRecord> Players = new List<PlayerRecord>();
        public Dictionary<string, string> Sessions = new Dictionary<string, string>(); // auth token -> player id
        public List<UploadRecord> Uploads = new List<UploadRecord>();
        public List<CompetitionEntry> CompetitionEntries = new List<CompetitionEntry>();
        public List<string> RedeemedOrderIds = new List<string>();
    }

    internal class PlayerRecord
    {
        public string Id;
        public string DisplayName;
        public string DeviceId;
        public string UserName;
        public string PasswordHash;
        public Dictionary<string, bool> ForcedFeatures = new Dictionary<string, bool>();
        public bool ReportPullRequested;
        public long Currency2;
    }

    internal class UploadRecord
    {
        public string Id;
        public string PlayerId;
        public DateTime Time;
        public string UploadDataJson;
    }

    internal class CompetitionEntry
    {
        public string CompetitionId;
        public string PlayerId;
        public string RegularName;
        public int Result;
        public int? PlayAttempts;
        public int? PurchasedAttempts;
    }
}
