/*
 * Drives the drawer of regular-customer slots with a shared open flag, which the main button
 * toggles and which is forced closed when a dialog shows. The slot list is rebuilt from the model
 * each time its regulars change. Each rebuild hides all slots, then fills one slot per regular
 * with a name, a portrait, an idle highlight and a selection handler, after dropping the previous
 * rebuild's subscriptions. LateInit must run after construction to hook the dialog box, and
 * UpdateViewPresenter forwards layout updates to the view.
 */
using System.Linq;
using DialogBox;
using UniRx;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonController :
        IService,
        ILateInitializable
    {
        private readonly IRegularCustomerSelectionButtonViewPresenter _viewPresenter;

        public RegularCustomerSelectionButtonController(IRegularCustomerSelectionButtonViewPresenter viewPresenter, IModel model)
        {
            _viewPresenter = viewPresenter;

            IDotHighlightService dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();

            // The window service's status for WindowType.RegularSelectButton is the shared open
            // flag. Subscribing right away pushes its current value, so the drawer starts in the
            // matching position.
            IsOpen = Singleton<ServiceLocator>.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.RegularSelectButton);
            IsOpen
                .Subscribe(open => viewPresenter.OpenCloseDrawer(open))
                .AddTo(viewPresenter);

            viewPresenter.OnBuyRegularButtonClicked
                .Subscribe(_ => Singleton<ServiceLocator>.Instance.GetService<IWindowService>().OpenSpecificWindow(WindowType.RegularShop))
                .AddTo(viewPresenter);

            viewPresenter.OnRegularButtonClicked
                .Subscribe(_ => { IsOpen.Value = !IsOpen.Value; })
                .AddTo(viewPresenter);

            // Holds only the current rebuild's per-slot subscriptions. Slots are reused by index,
            // so without clearing, a reused slot's button would also select the customer it showed
            // before.
            CompositeDisposable compositeDisposable = new CompositeDisposable();

            model.OnRegularsChanged
                .Subscribe(_ =>
                {
                    viewPresenter.DisableAllRegularSlotViewPresenters();
                    System.Collections.Generic.List<ICustomerModel> regulars = model.Regulars;
                    compositeDisposable.Clear();
                    int count = regulars.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ICustomerModel regularModel = regulars.ElementAt(i);

                        IRegularSlotViewPresenter regularSlotViewPresenter =
                            viewPresenter.GetOrInstantiateRegularSlotViewPresenterAt(i);
                        regularSlotViewPresenter.Enable(true);
                        regularSlotViewPresenter.SetName(regularModel.Name);
                        regularModel.Portrait
                            .Subscribe(portrait => regularSlotViewPresenter.SetPortrait(portrait))
                            .AddTo(compositeDisposable);

                        // Each regular's idle change recomputes both its own dot and the drawer
                        // button's dot, using the list captured at this rebuild.
                        regularModel.OnIdleChanged
                            .Subscribe(isIdle => UpdateHighlight(isIdle == true,
                                regularSlotViewPresenter, regulars, dotHighlightService))
                            .AddTo(compositeDisposable);

                        regularSlotViewPresenter.OnSelected
                            .Subscribe(_ => model.RegularSelected(regularModel)).AddTo(compositeDisposable);
                    }
                })
                .AddTo(viewPresenter);
        }

        public void LateInit()
        {
            IDialogBoxController dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();

            // Hiding a dialog does not reopen the drawer.
            dialogBoxController.IsMessageShown
                .Subscribe(shown =>
                {
                    //close when any dialog is being shown
                    if (shown == true && IsOpen.Value)
                        IsOpen.Value = false;
                })
                .AddTo(_viewPresenter);
        }

        public void UpdateViewPresenter()
        {
            _viewPresenter.UpdateBuyRegularButtonPosition();
        }

        private ReactiveProperty<bool> IsOpen { get; set; }

        /// <summary>
        /// Sets the slot's dot to NotSeen when idle and Unavailable otherwise, and sets the drawer
        /// button's dot to NotSeen if any regular is idle. Example: with A idle and B busy, B's
        /// change keeps the main dot NotSeen because the loop finds A idle; if A then turns busy
        /// too, the loop finds none and the main dot becomes Unavailable.
        /// </summary>
        private void UpdateHighlight(bool isIdle, IRegularSlotViewPresenter regularSlotViewPresenter, System.Collections.Generic.List<ICustomerModel> regulars, IDotHighlightService dotHighlightService)
        {
            dotHighlightService.SetHighlight(regularSlotViewPresenter.HighlightDot, isIdle ? DotHighlightState.NotSeen : DotHighlightState.Unavailable);

            // An idle regular already settles the main dot, so the scan is skipped.
            if (isIdle)
            {
                dotHighlightService.SetHighlight(_viewPresenter.HighlightDot, DotHighlightState.NotSeen);
                return;
            }

            int count = regulars.Count;
            bool anyIdle = false;
            for (int i = 0; i < count; i++)
            {
                if (regulars[i].IsIdle)
                {
                    anyIdle = true;
                    dotHighlightService.SetHighlight(_viewPresenter.HighlightDot, DotHighlightState.NotSeen);
                    break;
                }
            }

            if (!anyIdle)
            {
                dotHighlightService.SetHighlight(_viewPresenter.HighlightDot, DotHighlightState.Unavailable);
            }
        }
    }
}
