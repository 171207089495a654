/*
 * Defines DailyTaskType, with the slots Q1 to Q3 and QOverall.
 */
using UniRx;
using UnityEngine;
using GameSparks;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

namespace Quests
{
    public enum DailyTaskType { Q1, Q2, Q3, QOverall }

}
