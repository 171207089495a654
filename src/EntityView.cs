/*
 * Builds an entity's visual as a child of this view. Equipment and decorations also get the
 * representative modules and, if they have none, a carving nav-mesh obstacle. The view's own
 * clickables and hold handler are then routed through those modules on the visual.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Tutorial;

public class EntityView : MonoBehaviour, IEntityView
{
	/// <summary>
	/// Set only by InstantiateVisualPrefab.
	/// </summary>
	public PhysicalEntity Entity { get; private set; }
	public IUsableEntityView UsableEntityView => GetComponent<UsableEntityView>();
	public Vector3 Position => transform.position;
	/// <summary>
	/// Local rotation, while Position is the world position.
	/// </summary>
	public Quaternion Rotation => transform.localRotation;

	public GameObject VisualGameObject { get; private set; }

	public Animator VisualAnimator { get; private set; }

	public void InstantiateVisualPrefab(PhysicalEntity entity) {
		Entity = entity;
		VisualGameObject = Instantiate(entity.VisualPrefab, transform);

		if (Entity is Equipment || Entity is Decoration) {
			VisualGameObject.AddComponent<GroupRepresentativeClickableModule>();
			VisualGameObject.AddComponent<RepresentativeStationaryHoldModule>();
			VisualGameObject.AddComponent<RepresentativeFocuser>();

			if (VisualGameObject.GetComponent<NavMeshObstacle>() == null) {
				VisualGameObject.AddComponent<NavMeshObstacle>();
				
				NavMeshObstacle navMeshObstacle = VisualGameObject.GetComponent<NavMeshObstacle>();
				// The collider must be a BoxCollider. The obstacle is 0.2 high at floor level and
				// 0.2 narrower per axis; a 2×1×3 box gives 1.8×0.2×2.8.
				BoxCollider boxCollider = VisualGameObject.GetComponent<Collider>() as BoxCollider;
				Vector3 boxSize = boxCollider.size;
				navMeshObstacle.center = new Vector3(boxCollider.center.x, 0, boxCollider.center.z);
				navMeshObstacle.size = new Vector3(boxSize.x - 0.2f, 0.2f, boxSize.z - 0.2f);
				navMeshObstacle.carving = true;
			}
		}

		VisualAnimator = VisualGameObject.GetComponent<Animator>();

		var groupClickable = VisualGameObject.GetComponent<GroupRepresentativeClickableModule>();
		// OrderBy followed by Reverse lists the highest Priority first.
		var gymObjectClickableModules = GetComponents<IClickable>()
			.OrderBy(i => i.Priority)
			.Reverse()
			.ToList();
		// Wiring happens only when the view has clickables and the visual has the group module.
		if (gymObjectClickableModules.Count > 0 && groupClickable != null) {
			groupClickable.SetClickables(gymObjectClickableModules);
		}

		var stationaryHold = VisualGameObject.GetComponent<RepresentativeStationaryHoldModule>();
		if (stationaryHold != null) {
			stationaryHold.SetModuleToRepresent(GetComponent<IHoldPointerStationary>());
		}
	}

	GameObject IEntityView.gameObject => gameObject;
}
