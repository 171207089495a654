// Stand-in for the game's GameSparks backend: Google Play purchase validation
// (GooglePlayBuyGoodsRequest). The signed data and signature must be a purchase the Google Play store
// stand-in issued (its ledger stands in for the signature check) and not redeemed before; the
// product's gems (Settings.GemsPerProduct) are credited to the player's currency 2.
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;

namespace GameSparks
{
    public static partial class GameSparksServer
    {
        private static JObject GooglePlayBuyGoods(GSData request, PlayerRecord player)
        {
            string signedData = request.GetString("signedData");
            string productId = GooglePlayStoreStandIn.VerifiedProductId(signedData, request.GetString("signature"));
            if (productId == null)
            {
                return Error("verificationError", "INVALID_SIGNATURE");
            }

            string orderId = (string)JObject.Parse(signedData)["orderId"];
            if (State.RedeemedOrderIds.Contains(orderId))
            {
                return Error("verificationError", "ALREADY_REDEEMED");
            }

            long gems;
            if (!Settings.GemsPerProduct.TryGetValue(productId, out gems))
            {
                return Error("verificationError", "UNKNOWN_PRODUCT");
            }

            State.RedeemedOrderIds.Add(orderId);
            player.Currency2 += gems;
            Save();
            return new JObject { ["currency2Added"] = gems };
        }
    }
}
