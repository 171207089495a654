/*
 * Builds and uploads issue reports: the save file and every file in the logs folder are zipped,
 * and the zip is posted to an upload URL that the server returns for the given email and message.
 * Init must run before LateInit or ReportIssue, because it fetches the player data and log
 * persister they use. LateInit asks the server whether a report is wanted and, if so, sends one
 * automatically.
 */
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;

public class IssueReporter : IIssueReporterService
{
    private PlayerCloudData _playerData;
    private LogPersiterService _logPersister;

    private readonly Subject<Unit> _onReportSuccessSubject;

    public IssueReporter()
    {
        _onReportSuccessSubject = new Subject<Unit>();
    }

    public void Init()
    {
        var cloudService = Singleton<ServiceLocator>.Instance.GetService<Cloud.CloudLoadSaveService>();

        _playerData = cloudService.GetPlayerData();        
        _logPersister = Singleton<ServiceLocator>.Instance.GetService<LogPersiterService>();
    }

    public void LateInit()
    {
        var cloudService = Singleton<ServiceLocator>.Instance.GetService<Cloud.CloudLoadSaveService>();
        var checkReportPull = cloudService.GetRequest<CheckReportPullRequest>();
        checkReportPull.Execute()
            .Take(1)
            .Subscribe(_ =>
            {
                if (checkReportPull.ShouldAutoReport)
                {
                    ReportIssue("noemail", "pulled report").Take(1).Subscribe(_ => { }, ex => Debug.LogWarning(ex.Message));
                }
            });
    }

    public IObservable<Unit> ReportIssue(string email, string message)
    {
        // This plain subject is returned to the caller. It emits once on a successful upload, or
        // errors on a missing URL or failed post, and never completes, so callers take one value.
        var reportResult = new Subject<Unit>();
        var reportZipFilePath = Application.persistentDataPath + "/report.zip";
        var logsPath = _logPersister.GetLogsPath();
        _playerData.SaveToFileOnThread().Take(1).Subscribe(saveFilePath =>
        {
            // Union drops duplicates, so the save file appears only once even if it lies in the
            // logs folder.
            var inputFiles = Directory.GetFiles(logsPath).Union(new[] { saveFilePath }).ToArray();
            ZipUtil.Zip(reportZipFilePath, inputFiles);
            var reportBinary = File.ReadAllBytes(reportZipFilePath);
            var gsData = new GameSparks.Core.GSRequestData();
            gsData.AddString("email", email);
            gsData.AddString("message", message);

            new GameSparks.Api.Requests.GetUploadUrlRequest()
                .SetUploadData(gsData)
                .Send(response =>
                {
                    // An empty URL ends the report with an error, and nothing is uploaded.
                    if (string.IsNullOrEmpty(response.Url))
                    {
                        Debug.LogWarning("#SaveGame# Url null on issue report upload");
                        reportResult.OnError(new System.Exception("Url null on issue report upload"));
                        return;
                    }
                    var www = new WWWForm();
                    www.AddBinaryData("file", reportBinary, "report.zip", "application/zip");
                    ObservableWWW.Post(response.Url, www).Take(1).ObserveOnMainThread().Subscribe(_ =>
                    {
                        Debug.Log("#IssueReporter# Sucessfully uploaded issue");
                        // The service-wide success subject fires before the caller's own result.
                        _onReportSuccessSubject.OnNext(Unit.Default);
                        reportResult.OnNext(Unit.Default);
                    }, ex =>
                    {
                        Debug.LogWarning("#IssueReporter# Issue upload failed: " + ex.Message);
                        reportResult.OnError(ex);
                    });
                });
        });

        return reportResult;
    }
}
