/*
 * Registers itself as the load screen service and fades a canvas group. Show fades it in. When
 * HideOnStart is set, Start fades an opaque screen out.
 */
using DG.Tweening;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using MEC;

public class LoadScreen : MonoBehaviour, ILoadScreen
{

	#region Fields

	[SerializeField]
	CanvasGroup CanvasGroup;

	[SerializeField]
	bool HideOnStart;

	#endregion


	#region Unity Methods

	void Awake()
	{
		// Removes any earlier registration so this instance takes its place.
		ServiceLocator.Instance.UnregisterService<ILoadScreen>();
		ServiceLocator.Instance.RegisterService(this);
	}

	void Start()
	{
		if(HideOnStart)
		{
			Timing.RunCoroutine(DoHideOnStart());
		}
	}

	#endregion


	public IObservable<Unit> Show()
	{
		var subject = new Subject<Unit>();

		gameObject.SetActive(true);
		CanvasGroup.gameObject.SetActive(true);
		CanvasGroup.alpha = 0f;
		// SetUpdate(true) keeps the fade running while Time.timeScale is zero. The returned
		// subject emits once the fade finishes and never completes.
		CanvasGroup.DOFade(1f, 0.4f).SetUpdate(true).OnComplete(() => 
			{
				subject.OnNext(Unit.Default);
			});

		return subject;
	}

	IEnumerator<float> DoHideOnStart()
	{
		CanvasGroup.gameObject.SetActive(true);
		CanvasGroup.alpha = 1f;

		for (var i = 0; i < 2; i++)
		{
			yield return Timing.WaitForOneFrame;
		}

		CanvasGroup.DOFade(0f, 0.4f).SetUpdate(true).OnComplete(() =>
			{
				gameObject.SetActive(false);
			});
	}
}
