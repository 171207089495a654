/*
 * Runs the regular shop window. Its open state is a reactive property from the window service.
 * Opening rebuilds the model list as hired regulars followed by candidate slots and then binds
 * every card. Closing drops the card bindings and releases names listed in
 * `_unreserveNameOnClose`. Hiring goes through the purchase service, spawns the regular (shop ID
 * "1" goes through the character editor first) and inserts a replacement candidate. Dismissing
 * retires the regular and records the name in saved state so the repository will not generate it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using CharacterEditor;

namespace RegularShopWidget
{
    /// <summary>
    /// Saved with the cloud save data and holds the names of dismissed regulars.
    /// </summary>
    public class RegularShopControllerState
    {
        public List<string> RetiredRegularNames;

        public RegularShopControllerState()
        {
            RetiredRegularNames = new List<string>();
        }
    }

    public class RegularShopController
    {
        private readonly IRegularShopViewPresenter _viewPresenter;
        private readonly ILevelXPService _levelXPService;
        private readonly INameService _nameService;
        private readonly IVisitDirectorService _visitDirector;
        private readonly IAscensionService _ascensionService;
        private readonly ICoinsService _coinService;
        private readonly IGemsService _gemsService;
        private readonly ICharacterEditor _characterEditor;
        private readonly IAnalyticsService _analytics;

        private readonly CompositeDisposable _disposables;
        private readonly PlayerCloudData _playerCloudState;
        private readonly IRegularShopModelRepository _modelRepo;
        private readonly List<string> _unreserveNameOnClose;
        private readonly List<RegularShopModel> _models;

        public RegularShopController(IRegularShopViewPresenter regularShopViewPresenter, IRegularShopModelRepository modelRepo)
        {
            _viewPresenter = regularShopViewPresenter;
            _modelRepo = modelRepo;
            _models = new List<RegularShopModel>();
            var s = Singleton<ServiceLocator>.Instance;
            _nameService = s.GetService<INameService>();
            _visitDirector = s.GetService<IVisitDirectorService>();
            _ascensionService = s.GetService<IAscensionService>();
            _levelXPService = s.GetService<ILevelXPService>();
            _coinService = s.GetService<ICoinsService>();
            _gemsService = s.GetService<IGemsService>();
            _characterEditor = s.GetService<CharacterEditor.CharacterEditor>();
            _analytics = s.GetService<IAnalyticsService>();
            _playerCloudState = s.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();

            _unreserveNameOnClose = new List<string>();
            _disposables = new CompositeDisposable();
            // This property is shared with the window service, so setting it anywhere opens or
            // closes this shop.
            IsOpen = s.GetService<IWindowService>().GetWindowStatus(WindowType.RegularShop);
            _viewPresenter.OnCloseButtonClicked().Subscribe(_ => IsOpen.Value = false).AddTo(_viewPresenter);
            IsOpen.Subscribe(open =>
            {
                _viewPresenter.Open(open);
                if (open)
                {
                    _models.Clear();
                    _models.AddRange(_modelRepo.GenerateExistingRegularsModels(_visitDirector.RegularCustomers));

                    // Candidate slot IDs start at "1" only when there are no regulars, otherwise
                    // at "2", and run up to "7". With 3 hired regulars that gives 3 hired cards
                    // plus 6 candidates; with none, 7 candidates including slot "1".
                    var count = _visitDirector.RegularCustomers.Count == 0 ? 1 : 2;
                    for (var i = count; i < 8; i++)
                    {
                        var id = i.ToString();
                        var model = _modelRepo.GenerateModelForShopId(id, State.RetiredRegularNames);
                        _models.Add(model);
                    }

                    LoadRegulars();
                }
                else
                {
                    // On close, bindings are dropped and every name queued in
                    // `_unreserveNameOnClose` is released and the queue emptied.
                    _disposables.Clear();
                    _unreserveNameOnClose.ForEach((name) => { _nameService.UnreserveName(name); });
                    _unreserveNameOnClose.Clear();
                }
            }).AddTo(_viewPresenter);
        }

        private RegularShopControllerState State
        {
            // Read through the cloud save on each access rather than cached.
            get { return _playerCloudState.SaveGame.RegularShopControllerState; }
        }

        private ReactiveProperty<bool> IsOpen { get; set; }

        private void LoadRegulars()
        {
            var visitDirectorSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<VisitDirectorSettings>();

            // Cards are pooled views, so the bindings of the previous fill are dropped first.
            _disposables.Clear();
            _viewPresenter.DisableAllItemViewPresenters();

            foreach (RegularShopModel model in _models)
            {
                // The card index is the model's position in `_models`.
                IRegularItemViewPresenter optionViewPresenter = _viewPresenter.GetRegularItemViewPresenterAt(_models.IndexOf(model));
                optionViewPresenter.SetActive(true);
                // When regulars exist, the first card is the first hired regular.
                bool isFirstRegular = _models.IndexOf(model) == 0;

                optionViewPresenter.SetDisplayName(model.DisplayName);
                optionViewPresenter.SetCost(model.Cost.ToString());
                optionViewPresenter.SetStars(model.Stars);
                optionViewPresenter.SetVip(false);
                optionViewPresenter.SetHired(model.IsHired, false);

                if (model.Portrait != null)
                {
                    optionViewPresenter.SetIcon(model.Portrait);
                }
                else
                {
                    Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>().GetSpriteFor(model.CharVisualData, model.CustomerSex, model.DisplayName).Subscribe(sprite =>
                    {
                        // The fetched sprite is cached on the model, so later refills of the shop
                        // skip the photo request.
                        model.Portrait = sprite;
                        optionViewPresenter.SetIcon(sprite);
                    }).AddTo(_disposables);
                }

                optionViewPresenter.SetCostIcon(_coinService.Icon, false);
                _coinService.Coins.Subscribe(coins =>
                {
                    // Affordability is recomputed on every coin change.
                    var hasMoney = model.Cost <= coins;
                    optionViewPresenter.SetHasCurrency(hasMoney, false);
                }).AddTo(_disposables);

                _levelXPService.Level.Subscribe((playerLevel) =>
                {
                    var lockState = playerLevel < model.LevelUnlock;
                    // `&&` binds tighter than `||`. Non-first cards are enabled only when
                    // unlocked. The first card ignores the level lock and is enabled when not
                    // hired, or when hired once the player level reaches the settings' retire
                    // level.
                    var enableButton = !lockState && !isFirstRegular || isFirstRegular && (!model.IsHired || playerLevel >= visitDirectorSettings.AllowRetireFirstRegularLevel);
                    optionViewPresenter.EnableButton(enableButton);
                    if (lockState)
                    {
                        optionViewPresenter.SetLocked("Unlock at level " + model.LevelUnlock);
                    }
                    else if (!model.IsHired && _visitDirector.HasReachedMaxRegulars)
                    {
                        optionViewPresenter.SetLocked("Max Regulars Reached");
                    }
                    else
                    {
                        optionViewPresenter.SetUnlocked();
                    }
                }).AddTo(_disposables);

                optionViewPresenter.OnAttractRetireButtonClicked().Subscribe(_ =>
                {
                    if (model.IsHired)
                    {
                        // Dismissing happens only after confirmation. It hides this card and
                        // removes its model without refilling the list.
                        Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>().ShowPopup("DISMISS", "Are you sure you want to dismiss " + model.DisplayName + "?",
                            () =>
                            {
                                optionViewPresenter.SetActive(false);
                                _visitDirector.RetireRegular(model.DisplayName);
                                State.RetiredRegularNames.Add(model.DisplayName);
                                _models.Remove(model);
                            });
                    }
                    else
                    {
                        Action onPurchased = () => PurchaseModel(model);
                        // `PurchaseModel` runs only through the purchase service's success
                        // callback.
                        Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().Purchase(model.Cost, 0, onPurchased, "regular", "other", "regularShop");
                    }
                }).AddTo(_disposables);
            }
        }

        private void PurchaseModel(RegularShopModel model)
        {
            _unreserveNameOnClose.Remove(model.DisplayName);
            SpawnRegularFromModel(model);
            model.IsHired = true;
            // Slot "1" gets no replacement after a purchase. Other slots get a fresh candidate
            // inserted right after the bought card.
            if (model.ID != "1")
            {
                int index = _models.IndexOf(model);
                RegularShopModel newModel = _modelRepo.GenerateModelForShopId(model.ID, State.RetiredRegularNames);
                _models.Insert(index + 1, newModel);
            }

            _analytics.TrackRegularCustomerPurchase(model.Stars);
            // Refills every card so indexes and hired state reflect the new list.
            LoadRegulars();
        }

        private void SpawnRegularFromModel(RegularShopModel model)
        {
            // Closes the shop first, which also clears the card bindings and releases queued
            // names.
            IsOpen.Value = false;

            var stats = model.RegularStats;


            Action<CharacterNameSexAndVisual> spawnRegular = (charNameSexAndVisual) =>
            {
                // The regular's stamina type is taken from ascension index 0.
                var regular = _visitDirector.SpawnSpecificRegular(charNameSexAndVisual.Name, charNameSexAndVisual.Sex, stats, new RegularMetaData()
                {
                    ID = model.ID,
                    Stars = model.Stars
                }, _ascensionService.GetCustomerStamina(0).Type, charNameSexAndVisual.VisualData);
                // Shop ID "1" is the regular the player made in the character editor.
                regular.State.IsPlayerCreated = model.ID == "1";
            };

            if (model.ID == "1")
            {
                // Strength XP is set one below the level target, for example 99 for a target of
                // 100.
                stats.StrengthXP = stats.GetLevelTarget(StatName.Strength) - 1;
                // `Take(1)` spawns the regular from the editor's first result, using the name, sex
                // and look that the player chose.
                _characterEditor.Open(new CharacterNameSexAndVisual(model.DisplayName, model.CustomerSex, model.CharVisualData)).Take(1).Subscribe(spawnRegular);
            }
            else
            {
                spawnRegular(new CharacterNameSexAndVisual(model.DisplayName, model.CustomerSex, model.CharVisualData));
            }
        }
    }
}
