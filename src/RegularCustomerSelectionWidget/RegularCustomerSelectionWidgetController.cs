/*
 * Drives the regular customer detail widget from the `SelectedRegular` property. Each change of
 * that property tears down the previous bindings. A null value closes the panel; a model opens it
 * and binds portrait, name, stats with XP progress, task rows and command queue rows to their
 * presenters. Bindings for one selection live in `_disposables`, which is cleared on the next
 * selection. Command rows use a nested composite that is rebuilt on each command-list change.
 * `_subscriptionCounter` numbers each selection so that time updates belonging to an earlier
 * selection are ignored. The gym button copies the customer's stats and look into the gym profile
 * and retires the customer.
 */
using System.Linq;
using EntitySelection;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class RegularCustomerSelectionWidgetController : IRegularCustomerSelectionWidgetController, IService
    {
        /// <summary>
        /// Selection generation number. `SelectRegular` increments it, and each open selection
        /// captures it in `closedSubscription` for comparison later.
        /// </summary>
        private int _subscriptionCounter;

        private readonly IRegularCustomerSelectionWidgetViewPresenter _regularCustomerSelectionWidgetViewPresenter;
        private readonly IInfoPanelViewPresenter _infoPanelViewPresenter;
        private readonly IBaseInfoViewPresenter _baseInfoPresenter;
        private readonly IQueueViewPresenter _queueViewPresenter;
        private readonly IAnalyticsService _analytics;
        private readonly CustomerSettings _customerSettings;
        private readonly IGymProfileService _gymProfile;

        private readonly CompositeDisposable _disposables;

        private IConfirmationDialogBoxController _confirmationDialogBoxController;

        private IConfirmationDialogBoxController ConfirmationDialogBoxController
        {
            // Fetched on first use, so the dialog service only has to be registered by the time a
            // retire button is pressed.
            get { return _confirmationDialogBoxController ?? (_confirmationDialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>()); }
        }

        public ReactiveProperty<IRegularCustomerModel> SelectedRegular { get; private set; }

        public RegularCustomerSelectionWidgetController(IRegularCustomerSelectionWidgetViewPresenter regularCustomerSelectionWidgetViewPresenter,
            IInfoPanelViewPresenter infoPanelViewPresenter,
            IBaseInfoViewPresenter baseInfoPresenter,
            IQueueViewPresenter queueViewPresenter)
        {
            SelectedRegular = new ReactiveProperty<IRegularCustomerModel>();

            _regularCustomerSelectionWidgetViewPresenter = regularCustomerSelectionWidgetViewPresenter;
            _infoPanelViewPresenter = infoPanelViewPresenter;
            _baseInfoPresenter = baseInfoPresenter;
            _queueViewPresenter = queueViewPresenter;

            _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            _gymProfile = Singleton<ServiceLocator>.Instance.GetService<IGymProfileService>();
            _customerSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CustomerSettings>();

            _disposables = new CompositeDisposable();

            // Closes the widget now and again when the presenter's `Awake` fires, so it starts
            // hidden whichever of the two happens last.
            regularCustomerSelectionWidgetViewPresenter.Close();
            regularCustomerSelectionWidgetViewPresenter.AwakeAsObservable().Subscribe(_ => { regularCustomerSelectionWidgetViewPresenter.Close(); })
                .AddTo(regularCustomerSelectionWidgetViewPresenter);

            // The subscription's lifetime is tied to the presenter object. Every later value
            // assigned to `SelectedRegular` rebinds the widget through `SelectRegular`.
            SelectedRegular.Subscribe(model => { SelectRegular(model); }).AddTo(regularCustomerSelectionWidgetViewPresenter);
        }

        private void SelectRegular(IRegularCustomerModel regularCustomerModel)
        {
            // The generation is bumped and the old bindings are cleared before anything new is
            // bound, so callbacks from the previous model stop.
            _subscriptionCounter++;
            _disposables.Clear();

            if (regularCustomerModel == null)
            {
                _regularCustomerSelectionWidgetViewPresenter.Close();
            }
            else
            {
                _regularCustomerSelectionWidgetViewPresenter.Open();

                regularCustomerModel.Portrait.Subscribe(sprite =>
                {
                    _baseInfoPresenter.SetPortrait(sprite);
                    // The same sprite is also pushed to the gym profile portrait.
                    _gymProfile.GymPortrait.Value = sprite;
                }).AddTo(_disposables);
                _baseInfoPresenter.OnCloseButtonClicked.Subscribe(_ => { regularCustomerModel.Deselect(); }).AddTo(_disposables);
                _baseInfoPresenter.SetName(regularCustomerModel.Name);

                regularCustomerModel.Stats.Subscribe(stats =>
                {
                    _infoPanelViewPresenter.SetBeauty(stats.Beauty.ToString());
                    _infoPanelViewPresenter.SetStrength(stats.Strength.ToString());
                    _infoPanelViewPresenter.SetSpeed(stats.Speed.ToString());

                    var target = stats.GetLevelTarget(StatName.Strength);
                    var strengthXP = stats.StrengthXP;
                    // The float cast avoids integer division. For example, 30 XP with a target of
                    // 120 gives 0.25, where integer division would give 0.
                    var progress = (float)strengthXP / target;

                    _infoPanelViewPresenter.SetStrengthProgress(strengthXP, progress);

                    target = stats.GetLevelTarget(StatName.Speed);
                    var speedXP = stats.SpeedXP;
                    progress = (float)speedXP / target;

                    _infoPanelViewPresenter.SetSpeedProgress(speedXP, progress);

                    target = stats.GetLevelTarget(StatName.Beauty);
                    var beautyXP = stats.BeautyXP;
                    progress = (float)beautyXP / target;

                    _infoPanelViewPresenter.SetBeautyProgress(beautyXP, progress);

                }).AddTo(_disposables);
                _baseInfoPresenter.OnGymButtonClicked().Subscribe(_ => { MoveToGym(regularCustomerModel); }).AddTo(_disposables);
                _infoPanelViewPresenter.OnRetireButtonClicked().Subscribe(_ =>
                {
                    // The customer is retired only when the player confirms. The panel is then
                    // closed by calling `SelectRegular(null)` directly.
                    ConfirmationDialogBoxController.ShowPopup("SEND HOME", "Are you sure?", delegate
                    {
                        regularCustomerModel.Retire();
                        SelectRegular(null);
                    });
                }).AddTo(_disposables);

                // Snapshot of the generation for this selection, checked inside the command time
                // callbacks below.
                int closedSubscription = _subscriptionCounter;
                CustomerTask prevTask = null;
                int taskIndex = 0;
                foreach (CustomerTask playerTask in regularCustomerModel.Tasks)
                {
                    // Rows are addressed by position, so row i shows task i.
                    PlayerTaskViewPresenter playerTaskView = _infoPanelViewPresenter.GetPlayerTaskViewPresenterAt(taskIndex++);
                    playerTaskView.gameObject.SetActive(true);
                    // Equipment tasks show their stat icon, furniture tasks their flavour.
                    UseEquipmentTask equipmentTask = playerTask as UseEquipmentTask;
                    UseFurnitureTask furnitureTask = playerTask as UseFurnitureTask;
                    // A task that is not an equipment task gets a null icon, and one that is not a
                    // furniture task gets empty type text.
                    playerTaskView.SetIcon(equipmentTask != null ? equipmentTask.EquipmentStat : (StatName?) null);
                    playerTaskView.SetTaskType(furnitureTask != null ? furnitureTask.FurnitureFlavour.ToString().ToUpper() : string.Empty);

                    playerTask.Used.Subscribe(used =>
                    {
                        // With `used` 3 and a target of 5 the text is "3/5". The checkmark appears
                        // only when `used` equals the target exactly.
                        playerTaskView.SetStaminaText(string.Format("{0}/{1}", used, playerTask.Target));
                        playerTaskView.SetCheckmarkVisible(used == playerTask.Target);
                        playerTaskView.SetArrowMarkVisible(regularCustomerModel.IsCurrentTask(playerTask));
                    }).AddTo(_disposables);

                    if (prevTask != null)
                    {
                        CustomerTask previousTask = prevTask;
                        // This row's arrow otherwise updates only when its own task changes. So
                        // when the previous task first reaches its target, this row rechecks
                        // whether it is now the current task. `Take(1)` limits that to once.
                        previousTask.Used.Where(x => x == previousTask.Target).Take(1).Subscribe((x) =>
                        {
                            playerTaskView.SetArrowMarkVisible(regularCustomerModel.IsCurrentTask(playerTask));
                        }).AddTo(_disposables);
                    }

                    // Every task row subscribes separately, so one qualifying bubble animates the
                    // arrow mark on all rows.
                    regularCustomerModel.OnAnimateTaskArrow().Subscribe(_ => playerTaskView.AnimateArrowMark()).AddTo(_disposables);

                    prevTask = playerTask;
                }

                _queueViewPresenter.ResetList();

                CompositeDisposable commandsDisposable = new CompositeDisposable();
                // Adding the nested composite to `_disposables` means a new selection also
                // disposes the command row bindings.
                commandsDisposable.AddTo(_disposables);

                regularCustomerModel.OnCommandsChanged.Subscribe(__ =>
                {
                    // Row bindings from the previous list are dropped and the queue view is reset
                    // before the rows are rebuilt.
                    commandsDisposable.Clear();
                    _queueViewPresenter.ResetList();

                    foreach (ICustomerCommandModel cmd in regularCustomerModel.Commands)
                    {
                        // `index` picks the row presenter, decides cancel availability and is
                        // passed to `GetUseTime` as whether this is the first entry.
                        int index = regularCustomerModel.Commands.IndexOf(cmd);

                        ICommandViewPresenter viewPresenter = _queueViewPresenter.GetCommandViewPresenterAt(index);
                        // The first command in the queue cannot be cancelled; every later one can.
                        viewPresenter.IsCancelButtonEnabled(index > 0);
                        // `index` is a fresh local on each iteration, so each button cancels its
                        // own position.
                        viewPresenter.OnCancelCommandButtonClicked.Subscribe(_ => regularCustomerModel.CancelCommand(index)).AddTo(commandsDisposable);

                        cmd.GetUseTime(index == 0).Subscribe(timeleft =>
                        {
                            // Ignores time updates that arrive after a different selection has
                            // been made.
                            if (closedSubscription != _subscriptionCounter)
                            {
                                return;
                            }

                            viewPresenter.SetData(timeleft, cmd.GetIcon());
                            viewPresenter.SetIconColor(cmd.GetIconColor());

                        }).AddTo(commandsDisposable);

                    }
                }).AddTo(_disposables);
            }
        }

        private void MoveToGym(IRegularCustomerModel regularCustomerModel)
        {
            _analytics.TrackGymAssign(regularCustomerModel.Name);
            // The gym profile receives the stats object reference before `Retire` is called. The
            // remaining fields are read from the same `RegularCustomer` afterwards.
            _gymProfile.GymStats.Value = regularCustomerModel.RegularCustomer.Stats;
            regularCustomerModel.Retire();
            _gymProfile.GymCustomerSex.Value = regularCustomerModel.RegularCustomer.CustomerSex;
            // The VIP level is always reset to 0 for the gym.
            _gymProfile.GymVipLevel.Value = 0;
            _gymProfile.GymSkinColor.Value = regularCustomerModel.RegularCustomer.State.CharacterVisualData.SkinValue;
            _gymProfile.GymHairColor.Value = regularCustomerModel.RegularCustomer.State.CharacterVisualData.HairColor;

            // Hair style, glasses, hat, outfit, scar and eyebrows are copied only for a
            // player-created regular; otherwise those profile values are left as they were.
            if (regularCustomerModel.RegularCustomer.State.IsPlayerCreated)
            {
                CharacterVisualData charVisualData = regularCustomerModel.RegularCustomer.State.CharacterVisualData;

                _gymProfile.GymHairStyle.Value = charVisualData.HairIndex;

                _gymProfile.GymGlasses.Value = charVisualData.Glasses;

                _gymProfile.GymHat.Value = charVisualData.Hat;

                _gymProfile.GymOutfit.Value = charVisualData.ClothesColor;

                _gymProfile.GymScar.Value = charVisualData.Scar;

                _gymProfile.GymEyebrows.Value = charVisualData.Eyebrows;
            }
        }
    }
}
