// Stand-in for the game's GameSparks backend: uploads. GetUploadUrlRequest records a new upload id
// for the player with the upload data the client sent (e.g. important, saga; or email, message) and
// answers a file:// URL under <DataPath>/uploads/ that the client POSTs the file to. An upload counts
// once its file exists. GetUploadedRequest answers any upload's URL and size.
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks
{
    public static partial class GameSparksServer
    {
        private static JObject UploadUrl(GSData request, PlayerRecord player)
        {
            GSData uploadData = request.GetGSData("uploadData") ?? new GSData();
            var upload = new UploadRecord { Id = NewId(), PlayerId = player.Id, Time = Now, UploadDataJson = uploadData.JSON };
            State.Uploads.Add(upload);
            Directory.CreateDirectory(UploadsPath);
            Save();

            return new JObject { ["url"] = UploadUrl(upload.Id) };
        }

        private static JObject Uploaded(GSData request)
        {
            string uploadId = request.GetString("uploadId");
            if (!State.Uploads.Any(u => u.Id == uploadId) || !File.Exists(UploadFilePath(uploadId)))
            {
                return Error("uploadId", "INVALID");
            }

            return new JObject
            {
                ["url"] = UploadUrl(uploadId),
                ["size"] = new FileInfo(UploadFilePath(uploadId)).Length,
            };
        }

        // The player's newest finished upload whose upload data has saga = true (the game's saves).
        private static UploadRecord LatestSave(PlayerRecord player)
        {
            return State.Uploads
                .Where(u => u.PlayerId == player.Id && GSData.Parse(u.UploadDataJson).GetBoolean("saga") == true)
                .Where(u => File.Exists(UploadFilePath(u.Id)))
                .OrderBy(u => u.Time)
                .LastOrDefault();
        }

        private static string UploadFilePath(string uploadId)
        {
            return Path.Combine(UploadsPath, uploadId);
        }

        private static string UploadUrl(string uploadId)
        {
            return new Uri(Path.GetFullPath(UploadFilePath(uploadId))).AbsoluteUri;
        }
    }
}
