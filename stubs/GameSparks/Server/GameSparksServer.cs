// Stand-in for the game's GameSparks backend (the server side: its players, uploads and Cloud Code
// event scripts), run in-process. The client (GS) hands it each request's JSON on a later frame; it
// answers from its own state, which it keeps as JSON in <DataPath>/state.json (uploaded files in
// <DataPath>/uploads/). Host and tests use: DataPath, Online, ClockOffset/Now, Settings, Reset(),
// PullReport(userId).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks
{
    public static partial class GameSparksServer
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static string s_dataPath;
        private static ServerState s_state;
        private static string s_loadedFrom;

        static GameSparksServer()
        {
            Online = true;
            Settings = new ServerSettings();
        }

        /// <summary>Folder of the server's state and uploads; defaults to
        /// &lt;Application.persistentDataPath&gt;/GameSparksServer.</summary>
        public static string DataPath
        {
            get { return s_dataPath ?? Path.Combine(Application.persistentDataPath, "GameSparksServer"); }
            set { s_dataPath = value; }
        }

        /// <summary>False: the backend cannot be reached (GS.Available false, requests get no answer).</summary>
        public static bool Online { get; set; }

        /// <summary>How far the server clock runs ahead of the machine's UTC clock.</summary>
        public static TimeSpan ClockOffset { get; set; }

        /// <summary>The server clock (UTC).</summary>
        public static DateTime Now
        {
            get { return DateTime.UtcNow + ClockOffset; }
        }

        /// <summary>The server's configuration (kept in memory; Reset restores the defaults).</summary>
        public static ServerSettings Settings { get; private set; }

        /// <summary>Forgets every player, session, upload and competition entry (deleting the files
        /// under DataPath), and restores Online, ClockOffset and Settings.</summary>
        public static void Reset()
        {
            Online = true;
            ClockOffset = TimeSpan.Zero;
            Settings = new ServerSettings();

            if (File.Exists(StatePath))
            {
                File.Delete(StatePath);
            }

            if (Directory.Exists(UploadsPath))
            {
                Directory.Delete(UploadsPath, true);
            }

            s_state = new ServerState();
            s_loadedFrom = DataPath;
        }

        /// <summary>Asks the player's client for an issue report: its next CHECK_REPORT_PULL answers true.</summary>
        public static void PullReport(string userId)
        {
            PlayerRecord player = State.Players.FirstOrDefault(p => p.Id == userId);
            if (player == null)
            {
                throw new ArgumentException("No player with id " + userId, "userId");
            }

            player.ReportPullRequested = true;
            Save();
        }

        private static string StatePath
        {
            get { return Path.Combine(DataPath, "state.json"); }
        }

        private static string UploadsPath
        {
            get { return Path.Combine(DataPath, "uploads"); }
        }

        private static ServerState State
        {
            get
            {
                if (s_state == null || s_loadedFrom != DataPath)
                {
                    s_loadedFrom = DataPath;
                    s_state = File.Exists(StatePath)
                        ? JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(StatePath))
                        : new ServerState();
                }

                return s_state;
            }
        }

        private static void Save()
        {
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(StatePath, JsonConvert.SerializeObject(State, Formatting.Indented));
        }

        // One request in, one response out, both as JSON text like on the wire.
        internal static string Handle(string requestJson, string authToken)
        {
            GSData request = GSData.Parse(requestJson);
            string requestClass = request.GetString("@class");
            PlayerRecord player = SessionPlayer(authToken);

            JObject response;
            string responseClass;
            switch (requestClass)
            {
                case ".DeviceAuthenticationRequest":
                    responseClass = ".AuthenticationResponse";
                    response = DeviceAuthentication(request);
                    break;
                case ".AuthenticationRequest":
                    responseClass = ".AuthenticationResponse";
                    response = Authentication(request);
                    break;
                case ".RegistrationRequest":
                    responseClass = ".RegistrationResponse";
                    response = Registration(request, player);
                    break;
                case ".AccountDetailsRequest":
                    responseClass = ".AccountDetailsResponse";
                    response = player == null ? NotAuthorized() : AccountDetails(player);
                    break;
                case ".GetUploadUrlRequest":
                    responseClass = ".GetUploadUrlResponse";
                    response = player == null ? NotAuthorized() : UploadUrl(request, player);
                    break;
                case ".GetUploadedRequest":
                    responseClass = ".GetUploadedResponse";
                    response = player == null ? NotAuthorized() : Uploaded(request);
                    break;
                case ".GooglePlayBuyGoodsRequest":
                    responseClass = ".BuyVirtualGoodResponse";
                    response = player == null ? NotAuthorized() : GooglePlayBuyGoods(request, player);
                    break;
                case ".LogEventRequest":
                    responseClass = ".LogEventResponse";
                    response = player == null ? NotAuthorized() : LogEvent(request, player);
                    break;
                default:
                    throw new NotSupportedException("The server stand-in has no handler for " + requestClass);
            }

            response["@class"] = responseClass;
            return response.ToString(Formatting.None);
        }

        internal static bool HasSession(string authToken)
        {
            return SessionPlayer(authToken) != null;
        }

        private static PlayerRecord SessionPlayer(string authToken)
        {
            string playerId;
            if (string.IsNullOrEmpty(authToken) || !State.Sessions.TryGetValue(authToken, out playerId))
            {
                return null;
            }

            return State.Players.FirstOrDefault(p => p.Id == playerId);
        }

        private static JObject Error(string key, object value)
        {
            return new JObject { ["error"] = new JObject { [key] = JToken.FromObject(value) } };
        }

        private static JObject NotAuthorized()
        {
            return Error("authentication", "NOTAUTHORIZED");
        }

        private static long ToUnixMilliseconds(DateTime utc)
        {
            return (long)(utc - UnixEpoch).TotalMilliseconds;
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }
    }

    /// <summary>The server stand-in's configuration.</summary>
    public partial class ServerSettings
    {
        /// <summary>VERSION_CHECK passes from this app version (dotted numbers) ...</summary>
        public string MinimumAppVersion = "0.0.0";

        /// <summary>... and this version code on.</summary>
        public int MinimumVersionCode = 0;

        /// <summary>The admin tool's account (user name and password login).</summary>
        public string AdminUserName = "admin@example.com";
        public string AdminPassword = "gym-admin";

        /// <summary>Feature switches (GET_FEATURES keys) of players who have none forced.</summary>
        public Dictionary<string, bool> DefaultFeatures = new Dictionary<string, bool>
        {
            { "rushhour", true },
            { "dirtday", false },
        };

        /// <summary>Length of each competition round; a new round starts when one ends.</summary>
        public TimeSpan MunicipalDuration = TimeSpan.FromHours(24);
        public TimeSpan InternationalDuration = TimeSpan.FromDays(3);

        /// <summary>Gems (currency 2) a Google Play product credits (GooglePlayBuyGoodsRequest).</summary>
        public Dictionary<string, long> GemsPerProduct = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase)
        {
            { "gemchest1", 80 },
            { "gemchest2", 500 },
            { "gemchest3", 1200 },
            { "gemchest4", 2500 },
            { "gemchest5", 6500 },
        };
    }
}
