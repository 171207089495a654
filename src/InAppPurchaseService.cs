using GameSparks.Api.Requests;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Cloud;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

public class InAppPurchaseService {
}
