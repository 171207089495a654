/*
 * Supplies given-name and surname lists for male and female characters. The constructor builds all
 * four from the local names table held by the settings service. A successful "GET_NAME_DB" reply
 * with a "namedb" block replaces all four lists with the server's.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class GetNameDBRequest : BaseRequest
{
    public List<string> MaleGiven { get; private set; }
    public List<string> MaleSurnames { get; private set; }
    public List<string> FemaleGiven { get; private set; }
    public List<string> FemaleSurnames { get; private set; }

    public GetNameDBRequest()
    {
        var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        var namesDB = settingsService.GetNamesDB();
        // Each sex's list gets the unisex names added, then loses null or empty entries and
        // duplicates. For example, male given "Sam" and "" plus unisex "Sam" and "Alex" give "Sam"
        // and "Alex".
        MaleGiven = namesDB["Male Given"].Concat(namesDB["Unisex Given"]).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
        MaleSurnames = namesDB["Male Surname"].Concat(namesDB["Unisex Surname"]).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
        FemaleGiven = namesDB["Female Given"].Concat(namesDB["Unisex Given"]).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
        FemaleSurnames = namesDB["Female Surname"].Concat(namesDB["Unisex Surname"]).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
    }

    public IObservable<Unit> Execute()
    {
        new LogEventRequest()
            .SetEventKey("GET_NAME_DB")
            .Send(OnResponseCallback);

        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        var data = logEventResponse.ScriptData;

        GSData nameDb = data.GetGSData("namedb");
        if (nameDb == null)
        {
            return;
        }

        // Server lists are used as sent, without the unisex merge, empty-name filter or duplicate
        // removal that the local table gets.
        MaleGiven = nameDb.GetStringList("maleGiven");
        MaleSurnames = nameDb.GetStringList("maleSurnames");
        FemaleGiven = nameDb.GetStringList("femaleGiven");
        FemaleSurnames = nameDb.GetStringList("femaleSurnames");
    }
}
