/*
 * Shows competition results one batch at a time. ShowResults queues each batch and starts
 * DoShowResults only while the window is not open. Every close-button click calls DoShowResults
 * again, which lets the next queued batch follow. The reward table is loaded from settings once,
 * when the controller is built.
 */
using UniRx;
using System.Collections.Generic;
using DG.Tweening;


namespace CompetitionResultsWindow
{	
	public partial class CompetitionResultsWindowController : ICompetitionResultsWindowController
	{
		private bool _isOpened;
		private bool _shieldClosingWhileAnimating;
		/// <summary>
		/// FIFO of pending batches, each pairing a competition type with its placement list in
		/// arrival order.
		/// </summary>
		private readonly Queue<Tuple<CompetitionType, List<CompetitionPlacement>>> _resultsToShow;
		private readonly ICompetitionResultsWindowViewPresenter _viewPresenter;
		private readonly CompositeDisposable _disposable;
		private readonly List<CompetitionRewardData> _competitionRewards;

		public CompetitionResultsWindowController(ICompetitionResultsWindowViewPresenter viewPresenter)
		{
			_viewPresenter = viewPresenter;
			_resultsToShow = new Queue<Tuple<CompetitionType, List<CompetitionPlacement>>>();
			_isOpened = false;

			var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
			_competitionRewards = settingsService.GetCompetitionRewards();

			_viewPresenter.OnCloseButtonClicked().Subscribe(_ => DoShowResults())
				.AddTo(_viewPresenter);
			_disposable = new CompositeDisposable();
		}

		public void ShowResults(CompetitionType competitionType, List<CompetitionPlacement> placements)
		{
			_resultsToShow.Enqueue(new Tuple<CompetitionType, List<CompetitionPlacement>>(competitionType, placements));

			// While the window is open, a new batch just waits in the queue for a later close
			// click.
			if (!_isOpened)
				DoShowResults();
		}
	}
}
