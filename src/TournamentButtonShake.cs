/*
 * Shakes the tournament button when autoplay signals it, and stops the shake once the tournament
 * window opens. Both subscriptions are disposed with this component.
 */
using TournamentWindow;
using UniRx;
using UnityEngine;

public class TournamentButtonShake : ShakyButton
{
	private void Start()
	{
		var locator = Singleton<ServiceLocator>.Instance;
		locator.GetService<ITournamentAutoplay>().OnTournamentButtonShake().Subscribe(OnShake).AddTo(this);
		locator.GetService<IWindowService>().GetWindowStatus(WindowType.Tournament).Subscribe(OnWindowOpenClose).AddTo(this);
	}

	private void OnShake(Unit unit)
	{
		PlayAnim();
	}

	private void OnWindowOpenClose(bool isOpen)
	{
		// Closing the window, or opening it with no tween running, leaves things unchanged.
		if (isOpen && _animTween != null)
		{
			KillAnim();
		}
	}
}
