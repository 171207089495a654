using Facebook.Unity;
using UniRx;
using UnityEngine;
using GameSparks;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

namespace Quests
{
    /// <summary>
    /// Comparison used by quest requirements against a target value.
    /// </summary>
    public enum CompareOperator { Bigger, BiggerOrEqual, Equal, Lesser, LesserOrEqual }
    public enum DailyTaskType { Q1, Q2, Q3, QOverall }

}
