using System;

/// <summary>
/// Serializable so Unity serializes these flags when the struct is used as a field.
/// </summary>
[Serializable]
public struct FeaturesMatrix
{
    public bool Rushhour;
    public bool Dirtday;
}

public static class FeaturesMatrixExtensions
{
    /// <summary>
    /// True when any feature ticked in the matrix is switched on by the server; a matrix with
    /// nothing ticked is never active. Read once, like the quest feature checks.
    /// </summary>
    public static IObservable<bool> FirstOrNoChildrenActive(this FeaturesMatrix features)
    {
        var getFeaturesRequest = ServiceLocator.Instance.GetService<Cloud.CloudLoadSaveService>().GetRequest<GetFeaturesRequest>();
        bool active = (features.Rushhour && getFeaturesRequest.IsRushHourEnabled)
            || (features.Dirtday && getFeaturesRequest.IsDirtDayEnabled);
        return UniRx.Observable.Return(active);
    }
}
