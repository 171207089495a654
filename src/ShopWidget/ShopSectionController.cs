/*
 * Holds the shared logic for one shop tab over a list of purchasable items of type T. Subclasses
 * set _data in their constructor and supply the section id, the per-item property rows and the
 * purchase action. Focus rebuilds every card on the shared view presenter and subscribes to
 * purchase clicks and to the coins, gems and level streams. It then scrolls to a requested card or
 * back to the saved offset. Unfocus drops those subscriptions and saves the scroll offset. A
 * purchase first goes through the purchase service's pre-step, then runs the subclass action and
 * closes the shop window.
 */
namespace ShopWidget
{
	using System.Collections.Generic;
	using System.Linq;
	using MEC;
	using UniRx;
	using UnityEngine;

	public abstract class ShopSectionController<T> where T : IPurchasable
	{
		protected abstract ShopSection Section { get; }

		protected readonly ICoinsService _coinsService;
		protected readonly IGemsService _gemsService;
		protected readonly IGymService _gymService;
		protected readonly ILevelXPService _levelXP;
		protected readonly IDotHighlightService _dotHighlightService;
		
		protected readonly PlayerCloudData _playerCloudData;

		protected readonly IconSettings _iconSettings;

		protected IShopViewPresenter _viewPresenter;
		/// <summary>
		/// Scroll offset saved by Unfocus and restored by Focus when no item is requested; it
		/// starts at 0.
		/// </summary>
		protected float _scrollRectPos;
		/// <summary>
		/// Number of items whose required level has been reached. OnLevelChange resets and recounts
		/// it, and it feeds the "unlocked/total" header.
		/// </summary>
		protected int _unlockedItemsCount;

		/// <summary>
		/// Set by each subclass constructor; every index-based method here reads it.
		/// </summary>
		protected List<T> _data;
		/// <summary>
		/// Runs parallel to _data: entry i is _data[i].GetPurchasable(). It is rebuilt on each
		/// Focus and read by the price and lock code.
		/// </summary>
		protected List<PurchasableEntityData> _dataPurchasables;

		protected CompositeDisposable _disposables;

		protected IShopModel _shopModel;

		public ShopSectionController(IShopViewPresenter viewPresenter)
		{
			_viewPresenter = viewPresenter;

			_coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
			_gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();

			_levelXP = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
			_gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();

			_playerCloudData = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();

			var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
			_iconSettings = settingsService.Load<IconSettings>();

			_disposables = new CompositeDisposable();

			// Each section controller creates its own ShopWidgetModel.
			_shopModel = new ShopWidgetModel();
			_dataPurchasables = new List<PurchasableEntityData>();
			_dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();
		}

		public IPurchasable GetItemAt(int index)
		{
			// An index at or past the end returns null instead of throwing.
			if (index >= _data.Count) return null;

			return _data[index];
		}

		/// <summary>
		/// Fills the pooled cards with this section's items (name, icon, properties, price, lock,
		/// dot), wires their purchase buttons, then scrolls to focusItem or back to the saved offset.
		/// </summary>
		public void Focus(int focusItem = -1)
		{
			// Disposing the previous subscriptions first matters because the cards are shared.
			// Without it, a reused card's button would still start the previous section's
			// purchase.
			_disposables.Clear();
			_dataPurchasables.Clear();
			_viewPresenter.DeactivateAllItems();

			for (int i = 0; i < _data.Count; i++)
			{
				// A copy of i for the closure, so each click buys its own item and not the loop's
				// final index.
				var index = i;
				var purchasable = _data[i].GetPurchasable();
				_dataPurchasables.Add(purchasable);

				var itemViewPresenter = _viewPresenter.GetItemAt(i);
				itemViewPresenter.ClearItemProperties();
				itemViewPresenter.SetItemNameText(_data[i].GetDisplayName());
				itemViewPresenter.SetItemIcon(purchasable.Image);
				SetPropertiesForItem(i);

				// The pre-step receives both costs, a "shop" tag and a callback. PurchaseItem runs
				// only when that callback is invoked.
				itemViewPresenter.PurchaseButtonClicked.Subscribe(_ =>
					Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().PurchasePreStep(
						purchasable.CoinsCost, purchasable.GemsCost, () => PurchaseItem(index), "shop"))
					.AddTo(_disposables);
			}

			// Prices, lock states and the header are written only by these handlers, so they
			// follow changes in coins, gems and level.
			_coinsService.Coins.Subscribe(_ => OnCoinsChange()).AddTo(_disposables);
			_gemsService.Gems.Subscribe(_ => OnGemsChange()).AddTo(_disposables);
			_levelXP.Level.Subscribe(_ => OnLevelChange()).AddTo(_disposables);

			UpdateDotHighlightStates(_dotHighlightService.ShopDotHighlightData);
			// Makes the view's OnScroll emit on its next frame, so visible cards are re-evaluated
			// without any scrolling.
			_viewPresenter.ForceScrollVirtualizationUpdate();

			// focusItem 0 or more scrolls to that card; the default -1 restores the saved offset.
			if (focusItem >= 0)
			{
				_viewPresenter.OpenShopAt(focusItem);
			}
			else
			{
				_viewPresenter.SetScrollPos(_scrollRectPos);
			}
		}

		public virtual void Unfocus()
		{
			_disposables.Clear();
			SaveScroll();
		}

		protected abstract void ActionUponPurchase(int index);
		protected abstract void SetPropertiesForItem(int index);

		/// <summary>
		/// Virtual so a subclass can change the lock rule; the base locks by level only.
		/// </summary>
		protected virtual void ItemLockUpdate(int index)
		{
			LockItemIfLevelNotReached(index);
		}

		protected void FormatPropertyToViewer(IShopItemViewPresenter itemViewPresenter, PropertyType type, int value = 0, string description = "")
		{
			string text = string.Empty;
			// The PropertyType value is cast directly to IconType, so the icon matches only if the
			// two enums share numbering.
			var icon = _iconSettings.GetIcon((IconType) type);

			switch (type)
			{
				case PropertyType.UsageTime:
					text = TimeUtil.UsageTimeToString(value);
					break;
					
				case PropertyType.CoinsEarned:
					text = CurrencyFormatter.CurrencyToString(value);
					break;

				case PropertyType.RetentionPercent:
					text = string.Format("{0}%", value);
					break;

				case PropertyType.DecorationBonus:
					// For example, 3 becomes "+3", while 0 stays "0" and -2 stays "-2".
					text = value > 0 ? string.Format("+{0}", value) : value.ToString();
					break;

				case PropertyType.DecorationRadius:
					// Halves the value: 5 gives "2.5".
					text = (value * 0.5f).ToString();
					break;

				case PropertyType.Flavor:
					text = ((FurnitureFlavors) value).ToString().ToUpper();
					break;

				case PropertyType.CompetitionStat:

					var statName = (StatName) value;
					text = statName.ToString().ToUpper();
					// A competition stat replaces the generic icon with the stat's own sprite.
					icon = _iconSettings.GetStatSprite(statName);

					break;

				case PropertyType.Description:
					text = description;
					break;

				case PropertyType.DecorationType:
					text = ((DecorationType) value).ToString().ToUpper();
					break;
			}

			// No colorization is passed, so general rows show a white, untinted icon.
			itemViewPresenter.InstantiateItemProperty(type, icon, text);
		}

		protected void FormatStaminaProperty(IShopItemViewPresenter itemViewPresenter, PropertyType type, Stamina stamina)
		{
			var text = string.Empty;
			switch (type)
			{
				case PropertyType.StaminaSpent:
					text = string.Format("{0}", stamina.Value);
					break;

				case PropertyType.StaminaRestored:
					text = string.Format("+{0}", stamina.Value);
					break;
			}

			// The row has no icon, and its tint comes from the stamina type's tier colour. Any
			// other type gets empty text.
			itemViewPresenter.InstantiateItemProperty(type, null, text, stamina.Type.GetTierColor());
		}

		private void UpdateDotHighlightStates(IEnumerable<ShopDotHighlightData> highlights)
		{
			int iterations = _data.Count;

			for (int i = 0; i < iterations; ++i)
			{
				var viewPresenter = _viewPresenter.GetItemAt(i);

				// Matches by entity name and takes the first match. Items with no entry show
				// Unavailable.
				var data = highlights.FirstOrDefault(h => h.EntityName == _data[i].GetName());
				if (data != null)
				{
					viewPresenter.SetHighlightDot(data.State);
				}
				else
				{
					viewPresenter.SetHighlightDot(DotHighlightState.Unavailable);
				}
			}
		}

		private void PurchaseItem(int itemIndex)
		{
			ActionUponPurchase(itemIndex);
			// Closes the shop window after each purchase action.
			ServiceLocator.Instance.GetService<IWindowService>().CloseSpecificWindow(WindowType.Shop);
		}

		private void LockItemIfLevelNotReached(int index)
		{
			var itemViewPresenter = _viewPresenter.GetItemAt(index);

			// Locked when the required level is above the current level. With LevelUnlocked 5,
			// level 4 is locked; level 5 is unlocked and counted.
			var levelLocked = _dataPurchasables[index].LevelUnlocked > _levelXP.Level.Value;
			
			if (!levelLocked)
			{
				_unlockedItemsCount++;
			}
			
			// The unlock text is written even for unlocked items, where the hidden overlay covers
			// it.
			itemViewPresenter.SetItemLocked(levelLocked, "Unlock at\nLevel " + _dataPurchasables[index].LevelUnlocked.ToString());
		}

		private void OnCoinsChange()
		{
			if (_data == null)
				return;

			for (int i = 0; i < _data.Count; i++)
			{
				var itemViewPresenter = _viewPresenter.GetItemAt(i);

				// An item counts as gem-priced whenever GemsCost is non-zero. Coin changes
				// therefore refresh only the items with no gem cost.
				var isGems = _dataPurchasables[i].GemsCost != 0;

				if (!isGems)
				{
					SetItemPrice(itemViewPresenter, false, _dataPurchasables[i].CoinsCost);
				}
			}
		}

		private void OnGemsChange()
		{
			if (_data == null)
				return;

			for (int i = 0; i < _data.Count; i++)
			{
				var itemViewPresenter = _viewPresenter.GetItemAt(i);

				var isGems = _dataPurchasables[i].GemsCost != 0;

				// Mirrors OnCoinsChange: only items with a non-zero GemsCost are refreshed on a
				// gems change.
				if (isGems)
				{
					SetItemPrice(itemViewPresenter, true, _dataPurchasables[i].GemsCost);
				}
			}
		}

		private void OnLevelChange()
		{
			if (_data == null)
				return;

			// Reset before the loop because ItemLockUpdate adds one per unlocked item. The header
			// then shows the final count, such as "FURNITURE" with "3/7".
			_unlockedItemsCount = 0;

			for (int i = 0; i < _data.Count; i++)
			{
				ItemLockUpdate(i);
			}
			UpdateMainShopText();
		}

		private void SetItemPrice(IShopItemViewPresenter presenter, bool isGems, int cost)
		{
			// A cost of 0 shows "FREE". Affordability compares the cost with the balance of the
			// matching currency, and a cost equal to the balance counts as affordable.
			presenter.SetItemPriceText(cost == 0 ? "FREE" : CurrencyFormatter.CurrencyToString(cost), isGems,
					isGems ? cost <= _gemsService.Gems.Value : cost <= _coinsService.Coins.Value);
		}

		private void UpdateMainShopText()
		{
			_viewPresenter.SetShopSection(Section.ToString().ToUpper(), _unlockedItemsCount.ToString() + "/" + _data.Count.ToString());
		}

		private void SaveScroll()
		{
			// Reads the container's anchored x, the same value SetScrollPos later animates back
			// to.
			_scrollRectPos = _viewPresenter.GetScrollPosition();
		}
	}
}
