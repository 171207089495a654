using UniRx;

namespace CompetitionResultsWindow
{
	/// <summary>
	/// Shows the next queued ranking, or closes the window when none is left.
	/// </summary>
	public partial class CompetitionResultsWindowController
	{
		private void DoShowResults()
		{
			// Clicks while the window opens or scrolls are ignored.
			if (_shieldClosingWhileAnimating)
				return;

			if (_resultsToShow.Count == 0)
			{
				if (_isOpened)
				{
					_shieldClosingWhileAnimating = true;
					_viewPresenter.Close().Take(1).Subscribe(_ =>
					{
						_isOpened = false;
						_shieldClosingWhileAnimating = false;
					}).AddTo(_disposable);
				}
				return;
			}

			var results = _resultsToShow.Dequeue();
			var competitionType = results.Item1;
			var placements = results.Item2;

			int ownIndex = 0;
			for (int i = 0; i < placements.Count; i++)
			{
				var placement = placements[i];
				int rewardGems = 0;
				if (i < _competitionRewards.Count)
				{
					rewardGems = competitionType == CompetitionType.Municipal ? _competitionRewards[i].MunicipalGemReward : _competitionRewards[i].InternationalGemReward;
				}

				var row = _viewPresenter.GetRegularCustomerViewAt(i);
				row.SetPlace(i, rewardGems);
				row.SetDisplayName(placement.DisplayName);
				row.SetRegularName(placement.RegularName);
				row.SetResult(placement.Result.ToString());
				row.SetOwn(placement.OwnResult);
				if (placement.OwnResult)
					ownIndex = i;
			}

			_isOpened = true;
			_shieldClosingWhileAnimating = true;
			_viewPresenter.ResetScroll();
			_viewPresenter.Open().Take(1).Subscribe(_ =>
			{
				_viewPresenter.UncurlBanners();
				_viewPresenter.ScrollToIndex(ownIndex, () => _shieldClosingWhileAnimating = false);
			}).AddTo(_disposable);
		}
	}
}
