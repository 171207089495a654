/*
 * Shows progress as an image fill, clamped by Unity to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickupEntityWidget : MonoBehaviour {

	[SerializeField]
	Image Fill;

	public void SetFill(float fill) {
		Fill.fillAmount = fill;
	}
}
