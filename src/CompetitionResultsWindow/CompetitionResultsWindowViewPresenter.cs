/*
 * Animated results window. Open activates the base, curls both banners, plays the open animation
 * and emits on _openSubject when that animation finishes. Close plays the close animation,
 * deactivates the base and then emits on _closeSubject. Both subjects are created in Awake, so
 * Open and Close need Awake to have run, and they are reused across calls. A subscriber kept from
 * an earlier Open therefore fires on later opens as well.
 */
using MVC;
using UnityEngine;
using DG.Tweening;
using UniRx;
using MEC;
using System.Collections.Generic;

namespace CompetitionResultsWindow
{	
	public class CompetitionResultsWindowViewPresenter : BaseWindowViewPresenter, ICompetitionResultsWindowViewPresenter
	{
		[SerializeField]
		private Transform Base;
		[SerializeField]
		private RectTransform ResultsContent;
		[SerializeField]
		private Animator[] BannerAnimators;
		[Header("Prefabs")]
		[SerializeField]
		private GameObject CompetitionPlacementView;
		private IUnityService _unityService;
		private Subject<Unit> _openSubject;
		private Subject<Unit> _closeSubject;

		public IObservable<Unit> Open()
		{
			Base.gameObject.SetActive(true);
			// Indexes 0 and 1, so BannerAnimators needs at least two entries.
			BannerAnimators[0].SetBool("Curl", true);
			BannerAnimators[1].SetBool("Curl", true);
			Base.AnimateOpen(() =>
							 {
								_openSubject.OnNext(Unit.Default);
							});
			return _openSubject;
		}

		public IObservable<Unit> Close()
		{
			Base.AnimateClose(() =>
								{
									Base.gameObject.SetActive(false);
									_closeSubject.OnNext(Unit.Default);
								});
			return _closeSubject;
		}

		public ICompetitionPlacementViewPresenter GetRegularCustomerViewAt(int index)
		{
			ICompetitionPlacementViewPresenter customerViewPresenter;
			// Reuses the child at index if one exists; otherwise it instantiates a new row, which
			// is appended at the end. With 3 children, index 3 adds row 3, but index 5 would also
			// add a row at position 3. Callers therefore request indices in ascending order.
			if (ResultsContent.childCount <= index)
				customerViewPresenter = _unityService.InstantiateView<ICompetitionPlacementViewPresenter>(CompetitionPlacementView, ResultsContent);
			else
				customerViewPresenter = ResultsContent.GetChild(index).GetComponent<ICompetitionPlacementViewPresenter>();

			return customerViewPresenter;
		}

		public void ScrollToIndex(int index, TweenCallback callback)
		{
			ScrollHelper.VerticalScrollToIndex(ResultsContent, index, 600f, callback);
		}

		public void ResetScroll()
		{
			// Waits one frame, then jumps to the last child. Passing -1f instead of the 600f used
			// by ScrollToIndex, with no callback.
			Timing.RunCoroutine(ResetScrollOnNextFrame());
		}

		public void UncurlBanners()
		{
			Timing.RunCoroutine(DoUncurlBanners());
		}

		private IEnumerator<float> DoUncurlBanners()
		{
			// The second banner uncurls half a second after the first.
			BannerAnimators[0].SetBool("Curl", false);
			yield return Timing.WaitForSeconds(0.5f);
			BannerAnimators[1].SetBool("Curl", false);
		}

		private IEnumerator<float> ResetScrollOnNextFrame()
		{
			yield return Timing.WaitForOneFrame;
			ScrollHelper.VerticalScrollToIndex(ResultsContent, ResultsContent.childCount - 1, -1f, null);
		}

		/// <summary>
		/// Resolves the service used to instantiate rows and creates the open/close subjects before
		/// any Open or Close call.
		/// </summary>
		private void Awake()
		{
			_unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();

			_openSubject = new Subject<Unit>();
			_closeSubject = new Subject<Unit>();
		}
	}
}
