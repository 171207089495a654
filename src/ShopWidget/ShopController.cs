/*
 * Coordinates the shop window. It follows the window service's open flag, switches between section
 * controllers and their tab views, and tracks which item indexes were displayed so they can be
 * reported as seen. Tab and close clicks are ignored while BlockNonItemClicks is set. Opening
 * focuses the current section. Closing or switching away unfocuses it: the names of items between
 * the lowest and highest displayed indexes are first sent to the highlight service, and then the
 * bounds are reset. Highlight dot states for the equipment, furniture and decoration tabs are
 * forwarded to the view.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Sections;

namespace ShopWidget
{
    public class ShopController : IShopController
    {
        private ReactiveProperty<ShopSection> _currentShopSection;
        private int _seenItemsLowerBound;
        private int _seenItemsUpperBound;

        private readonly IShopViewPresenter _viewPresenter;
        private readonly Dictionary<ShopSection, IShopSectionController> _sectionControllers;
        private readonly Dictionary<ShopSection, ISectionViewPresenter> _sectionViewPresenters;
        private readonly IDotHighlightService _dotHighlightService;

        public ShopController(IShopViewPresenter viewPresenter,
            Dictionary<ShopSection, IShopSectionController> sectionControllers,
            Dictionary<ShopSection, ISectionViewPresenter> sectionViewPresenters)
        {
            _viewPresenter = viewPresenter;
            // Starts on the equipment section; whatever section is current gets refocused each
            // time the window opens.
            _currentShopSection = new ReactiveProperty<ShopSection>(ShopSection.Equipment);
            _sectionControllers = sectionControllers;
            _sectionViewPresenters = sectionViewPresenters;
            _dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();

            // The bounds start inverted, with the lower one at the largest int and the upper one
            // at the smallest, so the first displayed index sets both.
            ResetSeenBounds();
            BlockNonItemClicks = false;

            IsOpen = Singleton<ServiceLocator>
                .Instance.GetService<IWindowService>().GetWindowStatus(WindowType.Shop);

            _viewPresenter.OnShopSectionTabButtonClick.Subscribe(section =>
            {
                if (BlockNonItemClicks)
                {
                    return;
                }
                FocusSection(section);
            }).AddTo(_viewPresenter);
            _viewPresenter.OnCloseButtonClicked().Subscribe(_ =>
            {
                if (BlockNonItemClicks)
                {
                    return;
                }

                IsOpen.Value = false;
            }).AddTo(_viewPresenter);
            // This fires at once with the current flag. A closed window therefore unfocuses the
            // current section during construction, so both dictionaries must already hold that
            // section.
            IsOpen.Subscribe(open =>
            {
                _viewPresenter.Open(open);
                if (open)
                {
                    FocusSection(_currentShopSection.Value);
                }
                else
                {
                    UnfocusSection(_currentShopSection.Value);
                }
            }).AddTo(_viewPresenter);

            _dotHighlightService.EquipmentSectionState.Subscribe(state =>
                _viewPresenter.SetSectionHighlightDot(ShopSection.Equipment, state)).AddTo(_viewPresenter);
            _dotHighlightService.FurnitureSectionState.Subscribe(state =>
                _viewPresenter.SetSectionHighlightDot(ShopSection.Furniture, state)).AddTo(_viewPresenter);
            _dotHighlightService.DecorationSectionState.Subscribe(state =>
                _viewPresenter.SetSectionHighlightDot(ShopSection.Decoration, state)).AddTo(_viewPresenter);

            _viewPresenter.OnItemIndexDisplayed().Subscribe(index =>
            {
                // The range only widens. Displaying 5, then 2, then 8 gives bounds 2 to 8, and
                // every index in between counts as seen even if it never appeared.
                if (index > _seenItemsUpperBound)
                {
                    _seenItemsUpperBound = index;
                }
                if (index < _seenItemsLowerBound)
                {
                    _seenItemsLowerBound = index;
                }
            }).AddTo(_viewPresenter);
        }

        public ReactiveProperty<ShopSection> CurrentShopSection { get => _currentShopSection; }
        public bool BlockNonItemClicks { get; set; }

        private ReactiveProperty<bool> IsOpen { get; set; }

        public void OpenShopAt(ShopSection section, int index = -1)
        {
            // If the window was closed, setting the flag first focuses the current section through
            // the open subscription. The explicit call then moves to the requested section and
            // index.
            IsOpen.Value = true;
            FocusSection(section, index);
        }

        private void SetItemsAsSeen()
        {
            var itemNames = new List<string>();
            // Both bounds are included; after a reset the loop does not run.
            for (int i = _seenItemsLowerBound; i <= _seenItemsUpperBound; i++) 
            {
                IPurchasable item = _sectionControllers[_currentShopSection.Value].GetItemAt(i);
                // Reporting stops at the first null item, so later indexes in the range are not
                // reported.
                if (item == null) 
                {
                    break;
                }
                itemNames.Add(item.GetName());
            }

            if (itemNames.Count > 0)
            {
                _dotHighlightService.ShopItemSeen(itemNames, _currentShopSection.Value);
            }
        }

        private void FocusSection(ShopSection section, int index = -1)
        {
            // A zero section value is replaced by the current section.
            if (section == 0)
            {
                section = _currentShopSection.Value;
            }
            _viewPresenter.StopInertia();

            // The old section is unfocused only when switching away from a nonzero current value,
            // so refocusing the same section reports nothing as seen.
            if (section != _currentShopSection.Value && _currentShopSection.Value != 0)
            {
                UnfocusSection(_currentShopSection.Value);
            }

            foreach (var vp in _sectionViewPresenters)
            {
                // Every tab view is told its state, so only the target tab ends up focused.
                vp.Value.FocusSection(vp.Key == section);
            }

            // The section's content is focused before the current value changes, so
            // CurrentShopSection subscribers see the new section only after its content is
            // focused.
            _sectionControllers[section].Focus(index);
            _currentShopSection.Value = section;
        }

        private void UnfocusSection(ShopSection section)
        {
            // Rooms items are never reported as seen, but that section's bounds are still reset.
            if (section != ShopSection.Rooms) 
            {
                SetItemsAsSeen();
            }

            _sectionControllers[section].Unfocus();
            ResetSeenBounds();
        }

        private void ResetSeenBounds()
        {
            _seenItemsLowerBound = int.MaxValue;
            _seenItemsUpperBound = int.MinValue;
        }
    }
}
