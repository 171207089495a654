/*
 * Sends a Google Play purchase's signed data and signature to the server's Google Play purchase
 * request. On success it credits the second-currency amount the reply reports to the gems service.
 * Success and AmmountPurchased record the outcome for the caller to read.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

    public class GooglePlayBuyGoodsRequest : BaseRequest
    {
        public bool Success { get; private set; }
        public long AmmountPurchased { get; private set; }

        public IObservable<Unit> Execute(string INAPP_PURCHASE_DATA, string INAPP_DATA_SIGNATURE)
        {
            new GameSparks.Api.Requests.GooglePlayBuyGoodsRequest()
                .SetSignedData(INAPP_PURCHASE_DATA)
                .SetSignature(INAPP_DATA_SIGNATURE)
                .Send(OnResponseCallback);

            return GetSubject();
        }
        
        protected override void OnSuccess(GSTypedResponse response)
        {
            var buyGoodsResponse = (BuyVirtualGoodResponse) response;

            // With no Currency2Added in the reply, no gems are added and AmmountPurchased keeps
            // its earlier value, yet Success is still set true.
            if (buyGoodsResponse.Currency2Added.HasValue)
            {
                AmmountPurchased = buyGoodsResponse.Currency2Added.Value;
                // The long amount is cast to int for the gems service, while AmmountPurchased
                // keeps the full long value.
                Singleton<ServiceLocator>.Instance.GetService<IGemsService>().Add((int)buyGoodsResponse.Currency2Added.Value);
            }
            
            Success = true;
        }

        protected override void OnFail(GSData error)
        {
            Success = false;
            // Logs the server's error data for the failed purchase.
            UnityEngine.Debug.LogFormat("GooglePlayBuyGoodsRequestEvent error {0}", error);
        }
    }
