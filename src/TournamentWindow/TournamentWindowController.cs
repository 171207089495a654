/*
 * Controls the tournament window. The selected competition and the selected regular customer are
 * two reactive properties whose subscriptions set each other, so picking one moves the other to a
 * matching entry. UpdateCompetitions is rerun when the window opens, after a join, when gym
 * equipment is added or removed, and when the minigame window closes. The regular-customer array
 * is replaced on each emission from the model repository. Selection indexes are positions in
 * _competitionModels and are used directly as view indexes, so the competition views and that
 * array must share one order.
 */
namespace TournamentWindow
{
    using System.Linq;
    using UniRx;
    using UnityEngine;
    using System;
    
    public partial class TournamentWindowController : ITournamentWindowController, IDestroyable, ILateInitializable, IService
    {
        /// <summary>
        /// UniRx ReactiveProperty notifies only when the value changes, and this is what ends the
        /// ping-pong between the two selection subscriptions below.
        /// </summary>
        private readonly ReactiveProperty<CompetitionModel> _selectedCompetition;
        private readonly ReactiveProperty<IRegularCustomerModel> _selectedRegular;
        private readonly CompositeDisposable _regularCustomersDisposables;
        private readonly CompositeDisposable _competitionsDisposables;
        private readonly CompositeDisposable _selectedRegularDisposables;
        private readonly ICompetitionsService _competitionService;
        private readonly IGymService _gymService;
        private readonly ILevelXPService _levelXP;
        private readonly IWindowService _windowService;
        private readonly IAnalyticsService _analytics;
        private readonly ITournamentWindowViewPresenter _viewPresenter;
        private readonly IModelRepository _modelRepo;
        private readonly CompetitionsSettings _settings;
        /// <summary>
        /// This holds -1 until SelectCompetition first stores a model's position.
        /// </summary>
        private int _selectedCompetitionIndex;
        private IRegularCustomerModel[] _regularCustomerModels;
        private CompetitionModel[] _competitionModels;

        public TournamentWindowController(ITournamentWindowViewPresenter viewPresenter, IModelRepository modelRepo)
        {
            // Both arrays start empty rather than null, so the Linq lookups and loops below can
            // run before any data arrives.
            _regularCustomerModels = new IRegularCustomerModel[0];
            _competitionModels = new CompetitionModel[0];
            _viewPresenter = viewPresenter;
            _modelRepo = modelRepo;
            _competitionService = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
            _gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            _levelXP = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
            _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            _regularCustomersDisposables = new CompositeDisposable();
            _competitionsDisposables = new CompositeDisposable();
            _selectedRegularDisposables = new CompositeDisposable();
            _selectedCompetition = new ReactiveProperty<CompetitionModel>();
            _selectedRegular = new ReactiveProperty<IRegularCustomerModel>();
            _settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CompetitionsSettings>();
            _selectedCompetitionIndex = -1;

            // A ReactiveProperty replays its current value on Subscribe, so if the window is
            // already open, Open runs during construction.
            IsOpen = _windowService.GetWindowStatus(WindowType.Tournament);
            IsOpen.Subscribe(open =>
            {
                if (open)
                    Open();
                else
                {
                    _viewPresenter.OpenClose(false);
                    // The selected regular's bindings draw on the open window only.
                    _selectedRegularDisposables.Clear();
                }
            }).AddTo(_viewPresenter);

            // Closing only writes IsOpen, and the subscription above then hides the view and
            // clears the selected regular's bindings.
            viewPresenter.OnCloseButtonClicked().Subscribe(_ => IsOpen.Value = false).AddTo(viewPresenter);
            // One button serves both actions. A free regular joins the selected competition, a
            // regular already entered plays if attempts remain, and an entered regular with zero
            // attempts does nothing.
            _viewPresenter.OnJoinPlayButtonClicked().Subscribe(_ =>
            {
                var regular = _selectedRegular.Value;
                var competition = _selectedCompetition.Value;
                if (regular == null || competition == null)
                {
                    Debug.LogWarning("#Competitions# regular or competition not selected");
                    return;
                }

                if (!regular.IsInCompetition.Value)
                {
                    JoinCompetition(regular.Name, _selectedCompetition.Value.Type, _selectedCompetition.Value.Stat);
                }
                else if (regular.PlayAttempts.Value > 0)
                {
                    _competitionService.PlayMinigame(regular.Name);
                }
            }).AddTo(_viewPresenter);

            // Selecting a taken competition selects its regular. Selecting a free one clears a
            // selected regular who is busy elsewhere. Trace: competition C holds regular R, so R
            // is selected; the regular handler looks up R's competition, gets C back, and the
            // write produces no notification.
            _selectedCompetition.Subscribe(selectedCompetition =>
            {
                SelectCompetition(selectedCompetition);

                if (selectedCompetition == null)
                {
                    return;
                }

                if (selectedCompetition.HasRegularCompeting)
                {
                    // If no regular matches the name, FirstOrDefault yields null and the regular
                    // selection is cleared.
                    var regular = _regularCustomerModels.FirstOrDefault(m => m.Name == selectedCompetition.RegularName);
                    _selectedRegular.Value = regular;
                }
                else if (_selectedRegular.Value != null && _selectedRegular.Value.IsInCompetition.Value)
                {
                    _selectedRegular.Value = null;
                }
            }).AddTo(_viewPresenter);

            _selectedRegular.Subscribe(selectedRegular =>
            {
                SelectRegular(selectedRegular);

                if (selectedRegular == null)
                {
                    return;
                }

                // An entered regular pulls the selection to its own competition, matched by stat
                // and type; if no model matches, the selection becomes null.
                if (selectedRegular.IsInCompetition.Value)
                {
                    var compe = _competitionService.GetCompetition(selectedRegular.Name);
                    var cModel = _competitionModels.FirstOrDefault(c => c.Stat == compe.CompetitionStat &&
                                                                        c.Type == compe.Type);

                    _selectedCompetition.Value = cModel;
                }
                else if ((_selectedCompetition.Value != null && _selectedCompetition.Value.HasRegularCompeting) || _selectedCompetition.Value == null)
                {
                    var firstAvailableIndex = _competitionModels.FirstOrDefault(c => c.HasRegularCompeting == false);

                    if (firstAvailableIndex != null)
                    {
                        _selectedCompetition.Value = firstAvailableIndex;
                    }
                }
            }).AddTo(_viewPresenter);

            // CombineLatest runs the selector on every change of either property, once both have
            // emitted; the selector returns Unit only so the stream can be subscribed.
            Observable.CombineLatest(_selectedCompetition, _selectedRegular, (selectedCompetition, selectedRegular) =>
            {
                if (selectedCompetition != null && selectedRegular != null && IsOpen.Value)
                {
                    // Only the JOIN state is handled here. Analytics fires on every change of
                    // either selection while the window is open and a free regular is selected,
                    // not only on an actual join.
                    if(_selectedRegular.Value.IsInCompetition.Value == false)
                    {
                        _viewPresenter.SetSelectedRegularButtonText("JOIN");
                        // For example, a free regular paired with a taken competition shows JOIN
                        // but disabled.
                        _viewPresenter.SetJoinPlayButtonInteractable(!selectedCompetition.HasRegularCompeting);
                        _analytics.TrackCompetitionEnter(selectedCompetition.Type, selectedCompetition.Stat);
                    }
                }
                return Unit.Default;
            }).Subscribe().AddTo(_viewPresenter);

            _modelRepo.OnRegularCustomerModelsChanged()
                .Subscribe(models =>
                {
                    // The array is swapped whole; the lookup in the competition handler always
                    // sees the latest one.
                    _regularCustomerModels = models;
                }).AddTo(_viewPresenter);

            // Only added entities carrying a GymEquipmentView trigger a rebuild; other gym
            // entities are ignored.
            _gymService.AllEntities.ObserveAdd()
                .Where(e => e.Value.GetComponent<GymEquipmentView>() != null)
                .Subscribe(_ =>
            {
                UpdateCompetitions();
            }).AddTo(_viewPresenter);

            _gymService.AllEntities.ObserveRemove()
                .Where(e => e.Value.GetComponent<GymEquipmentView>() != null)
                .Subscribe(_ =>
            {
                UpdateCompetitions();
            }).AddTo(_viewPresenter);

            _viewPresenter.OnBuyAttemptsButtonClicked()
                .Subscribe(_ =>
            {
                // The price depends on how many attempts this regular has already bought. The
                // first costs coins and later ones cost gems; for example, with PurchasedAttempts
                // 1 the cost is SecondPlayAttemptGemsCost gems and 0 coins.
                var regular = _selectedRegular.Value;
                var price = GetPurchasedAttemptsPrice(regular.PurchasedAttempts.Value);
                bool isHardCurrency = regular.PurchasedAttempts.Value != 0;
                int coinsCost = isHardCurrency ? 0 : price;
                int gemsCost = isHardCurrency ? price : 0;
                var currencyStr = isHardCurrency ? "Gems" : "Coins";

                var dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>();
                dialogBoxController.ShowPopup("Purchase Play Attempt",
                    string.Format("Do you want to buy one play attempt for {0} {1}?", CurrencyFormatter.CurrencyToString(price, 1), currencyStr),
                    () =>
                {
                    // This runs only on confirmation. The competition stat is read at that moment,
                    // not when the buy button was clicked.
                    Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().Purchase(coinsCost, gemsCost, regular.BuyPlayAttempt, "playAttempt", _selectedCompetition.Value.Stat.ToString(), "playAttempt");
                });
            }).AddTo(_viewPresenter);

            // The first attempt's price is derived from ExperienceNeeded, so a level change
            // refreshes the price shown.
            _levelXP.Level.Subscribe(_ =>
            {
                if(_selectedRegular.Value != null)
                    UpdatePurchasedAttemptButton(_selectedRegular.Value.PurchasedAttempts.Value);
            }).AddTo(_viewPresenter);

            UpdateCompetitions();
        }

        public void LateInit()
        {
            // The replay on Subscribe means that a minigame window already closed at LateInit
            // triggers UpdateCompetitions at once; after that, it runs on each close.
            _windowService.GetWindowStatus(WindowType.Minigame).Subscribe(open =>
            {
                if(!open)
                    UpdateCompetitions();
            }).AddTo(_viewPresenter);
        }

        /// <summary>
        /// Subscriptions added to the view presenter are not released here; they end with the
        /// presenter's lifetime.
        /// </summary>
        public void Destroy()
        {
            _competitionsDisposables.Dispose();
            _regularCustomersDisposables.Dispose();
            _selectedRegularDisposables.Dispose();
        }

        private ReactiveProperty<bool> IsOpen { get; set; }
        /// <summary>
        /// Each subscriber gets the current state at once, then each change of the selected
        /// regular.
        /// </summary>
        public IObservable<bool> IsRegularSelected
        {
            get { return _selectedRegular.Select(v => v != null); }
        }
        public IObservable<bool> IsCompetitionSelected
        {
            get { return _selectedCompetition.Select(v => v != null); }
        }

        public void JoinCompetition(string name, CompetitionType type, StatName stat)
        {
            // The rebuild right after the join lets the window show the new entry straight away.
            _competitionService.JoinCompetition(name, type, stat);
            UpdateCompetitions();
        }
        public bool AvailableCompetitionExists()
        {
            return _competitionModels.Any(model => !model.HasRegularCompeting);
        }
        public int GetFirstAvailableCompetitionIndex()
        {
            // The loop reads i as the length and j as the index. It returns the first position
            // without a regular, or -1 when all are taken or the array is empty, matching
            // AvailableCompetitionExists.
            for (int i = _competitionModels.Length, j = 0; j < i; j++)
            {
                if (!_competitionModels[j].HasRegularCompeting)
                {
                    return j;
                }
            }
            return -1;
        }
        public void OpenAtCompetition(int index)
        {
            // If the window was closed, this calls Open before the scroll; if it was already open,
            // the write does not notify and only the scroll happens.
            IsOpen.Value = true;
            _viewPresenter.CompetitionsScrollToIndex(index);
        }

        private void Open()
        {
            _viewPresenter.OpenClose(true);
            UpdateCompetitions();
        }
        /// <summary>
        /// Highlights the view at the model's array position, scrolls to it and records the index,
        /// then unhighlights every other view; a null model unhighlights them all.
        /// </summary>
        private void SelectCompetition(CompetitionModel competitionModel)
        {
            ICompetitionViewPresenter selectedViewPresenter = null;
            if (competitionModel != null)
            {
                var modelIndex = Array.IndexOf(_competitionModels, competitionModel);
                selectedViewPresenter = _viewPresenter.GetCompetitionViewAt(modelIndex);
                selectedViewPresenter.SetSelected(true);
                _viewPresenter.CompetitionsScrollToIndex(modelIndex);
                _selectedCompetitionIndex = modelIndex;
            }
            for (int i = 0; i < _competitionModels.Length; i++)
            {
                // GetCompetitionViewAt also reactivates pooled views, so this loop makes the first
                // _competitionModels.Length views visible.
                ICompetitionViewPresenter competitionViewPresenter = _viewPresenter.GetCompetitionViewAt(i);
                if (competitionViewPresenter == selectedViewPresenter)
                    continue;
                competitionViewPresenter.SetSelected(false);
            }
        }

        private void UpdatePurchasedAttemptButton(int purchasedAttempts)
        {
            int price;
            price = GetPurchasedAttemptsPrice(purchasedAttempts);
            _viewPresenter.SetAttemptPrice(CurrencyFormatter.CurrencyToString(price, 1), purchasedAttempts > 0); // hard currency
            // The button stays visible for 0 to 2 purchases and hides at 3, where the price would
            // be 0.
            _viewPresenter.SetBuyAttemptsButtonActive(purchasedAttempts < 3);
        }

        /// <summary>
        /// Coins apply for the first attempt and gems for the second and third. For example,
        /// ExperienceNeeded 1000, divider 10 and addition 5 give 1000 / 10 + 5 = 105 coins; integer
        /// division truncates.
        /// </summary>
        private int GetPurchasedAttemptsPrice(int purchasedAttempts)
        {
            switch (purchasedAttempts)
            {
                case 0:
                    return (_levelXP.ExperienceNeeded / _settings.FirstPlayAttemptDivider) + _settings.FirstPlayAttemptAddition;
                case 1:
                    return _settings.SecondPlayAttemptGemsCost;
                case 2:
                    return _settings.ThirdPlayAttemptGemsCost;
                default:
                    return 0;
            }
        }
    }
}
