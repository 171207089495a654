// Stand-in for the game's GameSparks backend: player accounts. Device login finds or makes the
// device's player; registration adds a user name and password to a device-only (guest) player in
// place, or else makes a new player; user name + password login (also of the admin account that
// Settings.AdminUserName and AdminPassword name); account details.
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks
{
    public static partial class GameSparksServer
    {
        private static JObject DeviceAuthentication(GSData request)
        {
            string deviceId = request.GetString("deviceId");
            if (string.IsNullOrEmpty(deviceId))
            {
                return Error("deviceId", "REQUIRED");
            }

            PlayerRecord player = State.Players.FirstOrDefault(p => p.DeviceId == deviceId);
            bool newPlayer = player == null;
            if (newPlayer)
            {
                player = new PlayerRecord { Id = NewId(), DeviceId = deviceId, DisplayName = request.GetString("displayName") };
                State.Players.Add(player);
            }

            return StartSession(player, newPlayer);
        }

        private static JObject Authentication(GSData request)
        {
            string userName = request.GetString("userName");
            if (userName == Settings.AdminUserName)
            {
                AdminAccount();
            }

            PlayerRecord player = State.Players.FirstOrDefault(p => p.UserName != null && p.UserName == userName);
            if (player == null || player.PasswordHash != HashPassword(player.Id, request.GetString("password")))
            {
                return Error("DETAILS", "UNRECOGNISED");
            }

            return StartSession(player, false);
        }

        private static JObject Registration(GSData request, PlayerRecord current)
        {
            string userName = request.GetString("userName");
            string password = request.GetString("password");
            if (string.IsNullOrEmpty(userName))
            {
                return Error("USERNAME", "REQUIRED");
            }

            if (string.IsNullOrEmpty(password))
            {
                return Error("PASSWORD", "REQUIRED");
            }

            if (State.Players.Any(p => p.UserName == userName))
            {
                return Error("USERNAME", "TAKEN");
            }

            // A guest (device-only player) keeps its id, saves and competitions.
            bool newPlayer = current == null || current.UserName != null;
            PlayerRecord player = newPlayer ? new PlayerRecord { Id = NewId() } : current;
            if (newPlayer)
            {
                State.Players.Add(player);
            }

            player.UserName = userName;
            player.PasswordHash = HashPassword(player.Id, password);
            player.DisplayName = request.GetString("displayName") ?? player.DisplayName;
            return StartSession(player, newPlayer);
        }

        private static JObject AccountDetails(PlayerRecord player)
        {
            return new JObject
            {
                ["userId"] = player.Id,
                ["displayName"] = player.DisplayName,
                ["currency2"] = player.Currency2,
                ["externalIds"] = new JObject(),
            };
        }

        private static JObject StartSession(PlayerRecord player, bool newPlayer)
        {
            string authToken = Guid.NewGuid().ToString();
            State.Sessions[authToken] = player.Id;
            Save();

            return new JObject
            {
                ["authToken"] = authToken,
                ["displayName"] = player.DisplayName,
                ["newPlayer"] = newPlayer,
                ["userId"] = player.Id,
            };
        }

        // DELETE_USER (admin tool): the player, its sessions, uploads and competition entries.
        private static JObject DeleteUser(string userId)
        {
            PlayerRecord player = State.Players.FirstOrDefault(p => p.Id == userId);
            if (player == null)
            {
                return Error("error", "USER_NOT_FOUND");
            }

            State.Players.Remove(player);
            foreach (string token in State.Sessions.Where(s => s.Value == userId).Select(s => s.Key).ToList())
            {
                State.Sessions.Remove(token);
            }

            foreach (UploadRecord upload in State.Uploads.Where(u => u.PlayerId == userId).ToList())
            {
                System.IO.File.Delete(UploadFilePath(upload.Id));
                State.Uploads.Remove(upload);
            }

            State.CompetitionEntries.RemoveAll(e => e.PlayerId == userId);
            Save();
            return ScriptData(new JObject());
        }

        // The admin account is made on its first login and keeps the password of the settings.
        private static void AdminAccount()
        {
            PlayerRecord admin = State.Players.FirstOrDefault(p => p.UserName == Settings.AdminUserName);
            if (admin == null)
            {
                admin = new PlayerRecord { Id = NewId(), UserName = Settings.AdminUserName, DisplayName = "Admin" };
                State.Players.Add(admin);
            }

            admin.PasswordHash = HashPassword(admin.Id, Settings.AdminPassword);
        }

        private static string HashPassword(string playerId, string password)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(playerId + ":" + password));
                return Convert.ToBase64String(hash);
            }
        }
    }
}
