/*
 * Moves the entity's world UI between a shared parent and the entity. Awake records the UI's
 * starting local offset, which ResetWorldUIPosition restores after re-parenting.
 */
using UnityEngine;

public class WorldUIPositioner : MonoBehaviour, AI.IEntity {

	[SerializeField] Transform WorldUI;
	Vector3 _worldUIInitialLocalPosition;

	public void SetWorldUIOverEntity(Vector3 worldPosition)
	{
		WorldUI.parent = UIPositioner.WorldUIPositioner;
		WorldUI.position = worldPosition;
	}

	public void ResetWorldUIPosition()
	{
		WorldUI.parent = transform;
		WorldUI.localPosition = _worldUIInitialLocalPosition;
	}

	void Awake()
	{
		_worldUIInitialLocalPosition = WorldUI.localPosition;
	}

}
