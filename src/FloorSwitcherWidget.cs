/*
 * Each click flips the floor service between first and second floor. Start assigns the canvas
 * camera to the main camera so pointer clicks can reach the widget.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FloorSwitcherWidget : MonoBehaviour, IPointerClickHandler
{
	#region Dependency Injection

	IFloorService _floorService;

	#endregion

	[SerializeField]
	Canvas Canvas;

	void Start()
	{
		Canvas.worldCamera = Camera.main;

		_floorService = ServiceLocator.Instance.GetService<IFloorService>();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		_floorService.IsSecondFloor = !_floorService.IsSecondFloor;
	}
}
