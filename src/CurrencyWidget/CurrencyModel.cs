/*
 * Exposes the coin service's reactive Coins property as Currency. The service is fetched once in
 * the constructor, so an ICoinsService must be registered in the service locator before a model is
 * created.
 */
namespace CurrencyWidget
{
    using UnityEngine;
    using MVC;
    using UniRx;

    public class CurrencyModel
    {
        private ICoinsService _coinsService;

        public CurrencyModel()
        {
            _coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
        }

        public ReactiveProperty<long> Currency
        {
            get
            {
                return _coinsService.Coins;
            }
        }   
    }
}
