/*
 * Sends an issue with email and message, returning a Unit observable.
 */
using UniRx;

public interface IIssueReporterService : IService, IInitializable, ILateInitializable
{
    IObservable<Unit> ReportIssue(string email, string message);
}
