using TournamentWindow;
using UniRx;
using UnityEngine;

public class TournamentButtonShake : ShakyButton
{
	private void OnShake(Unit unit)
	{
		PlayAnim();
	}

	private void OnWindowOpenClose(bool isOpen)
	{
		// Opening a window stops a running shake; closing one does nothing.
		if (isOpen && _animTween != null)
		{
			KillAnim();
		}
	}
}
