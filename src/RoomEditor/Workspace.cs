/*
 * Drives room-editor placement and removal from the mouse. With an entity selected, a visual copy
 * follows the ground point under the cursor on a half-unit grid, turns in 90° steps with the
 * scroll wheel, and is tested each frame against the collision service, so a click raises the add
 * event only when no cell collides. With nothing selected, the entity or floor under the cursor is
 * tinted red and a right click raises the remove event. Both events are wired in Start to the
 * WorkspaceEntities component on the same object.
 */
namespace RoomEditor
{
    using System.Collections.Generic;
    using System.Linq;
    using MEC;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class Workspace : MonoBehaviour, IClickable, IInputModule
    {
        [Header("Events")]
        [SerializeField]
        private EntityAddEvent EntityAddedEvent;

        [SerializeField]
        private EntityRemoveEvent EntityRemoveEvent;

        private CollisionService _collisionService;

        private IHighlightService _highlightService;

        /// <summary>
        /// Matrix used for placement checks, rebuilt from the selected entity's matrix on selection
        /// and on every rotation.
        /// </summary>
        private CollisionMatrix _collisionMatrix;
        /// <summary>
        /// Accumulated placement rotation, reset to identity on each selection.
        /// </summary>
        private Quaternion _rotation;
        private GameObject _entityVisual;
        private PhysicalEntity _entity;

        private Plane _groundPlane;

        /// <summary>
        /// Result of the latest placement check; OnClick adds the entity only while it is true.
        /// </summary>
        private bool _canBePlaced;

        /// <summary>
        /// Entity tinted red on the previous frame, kept so its tint can be cleared once the cursor
        /// leaves it.
        /// </summary>
        private EntityView _lastHoveredEntity;

        public InputModulePriority Priority => InputModulePriority.RoomEditorWorkspace;

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public void OnEntitySelected(Entity selectedEntity)
        {
            // The rotation resets before either branch, so a new selection starts unrotated to
            // match its freshly cloned matrix.
            _rotation = Quaternion.identity;
            if (selectedEntity != null)
            {
                _highlightService.HideNontutorialHighlight();
                _entity = (PhysicalEntity)selectedEntity;
                _collisionMatrix = _entity.CollisionMatrix.Clone();
                CreateEntityVisual();
            }
            else
            {
                // Clearing waits a frame, so until then Update keeps moving and checking the old
                // visual.
                Timing.RunCoroutine(DeselectEntityOnNextFrame());
            }
        }

        public bool OnClick(Ray ray)
        {
            if (_canBePlaced)
            {
                // The entity is placed at the visual's world position with the accumulated
                // rotation.
                EntityAddedEvent.Invoke(_entityVisual.transform.position, _rotation, _entity);
            }

            // Returns true whether or not anything was placed.
            return true;
        }

        private void Start()
        {
            // Ground plane through the origin facing up; every cursor lookup ray-casts against it.
            _groundPlane = new Plane(Vector3.up, Vector3.zero);
            _collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
            _highlightService = Singleton<ServiceLocator>.Instance.GetService<IHighlightService>();

            // The edited entities beside the workspace answer its events.
            WorkspaceEntities entities = GetComponent<WorkspaceEntities>();
            EntityAddedEvent.AddListener(entities.AddEntity);
            EntityRemoveEvent.AddListener(entities.RemoveEntity);
        }

        private void Update()
        {
            // With nothing selected, the frame is spent on removal hovering instead of placement.
            if (_entityVisual == null)
            {
                UpdateRemoveEntityPointedAt();
                return;
            }

            // Rotation comes before positioning, so this frame's placement check uses the newly
            // rotated matrix.
            CheckForRotation();
            UpdateVisualEntityPosition();
        }

        private IEnumerator<float> DeselectEntityOnNextFrame()
        {
            yield return Timing.WaitForOneFrame;
            _entity = null;
            _canBePlaced = false;
            Destroy(_entityVisual);
            _entityVisual = null;

            _highlightService.HideNontutorialHighlight();
        }

        private bool IsRightMouseButtonClicked()
        {
            // Button 1 is the right button; clicks over UI elements do not count.
            return Input.GetMouseButtonDown(1) && !EventSystem.current.IsPointerOverGameObject();
        }

        private void CreateEntityVisual()
        {
            // The previous visual is destroyed first so a reselection leaves no stray copy behind.
            if (_entityVisual != null)
            {
                Destroy(_entityVisual);
            }

            if (_entity && _entity.VisualPrefab != null)
            {
                _entityVisual = Instantiate(_entity.VisualPrefab, transform);
            }
        }

        private void UpdateRemoveEntityPointedAt()
        {
            Vector3 worldPosition = GetGroundPointOfMousePointer();
            // A placed entity under the cursor takes priority, with the floor beneath as the
            // fallback.
            EntityView hoveredEntity = (EntityView)_collisionService.GetEntityAt(worldPosition);
            if (hoveredEntity == null)
            {
                hoveredEntity = (EntityView)_collisionService.GetFloorAt(worldPosition, false);
            }

            if (hoveredEntity != null)
            {
                if (IsRightMouseButtonClicked())
                {
                    // Removal gets the entity's matrix rotated by the view's local rotation, the
                    // same way placement rotates it.
                    CollisionMatrix collMatrix = hoveredEntity.Entity.CollisionMatrix
                        .Clone()
                        .RotateCollisionMatrix(hoveredEntity.transform.localRotation);
                    EntityRemoveEvent.Invoke(hoveredEntity, collMatrix);
                }
                else
                {
                    // A right click removes instead of tinting.
                    HighlighForDeletion(hoveredEntity);
                }
            }

            // The old tint is cleared only when the cursor has moved to something else; the entity
            // still hovered stays red.
            if (hoveredEntity != _lastHoveredEntity && _lastHoveredEntity != null)
            {
                RemoveHiglight(_lastHoveredEntity);
            }

            // Null is stored when nothing is hovered, so nothing stale is untinted later.
            _lastHoveredEntity = hoveredEntity;
        }

        private void UpdateVisualEntityPosition()
        {
            Vector3 worldPosition = GetGroundPointOfMousePointer();

            // Centered matrices shift by a quarter unit before snapping and back after, landing
            // halfway between half-unit grid points: x = 1.1 becomes 1.35, snaps to 1.5, and ends
            // at 1.25.
            if (_collisionMatrix.Centered)
            {
                worldPosition.x += 0.25f;
                worldPosition.z += 0.25f;
            }

            Vector3 snappedPosition = SnapToCollisionGrid(worldPosition);

            if (_collisionMatrix.Centered)
            {
                snappedPosition.x -= 0.25f;
                snappedPosition.z -= 0.25f;
            }

            _entityVisual.transform.localPosition = snappedPosition;

            // Floors are tested only with the floor query; other entities use the no-floor, entity
            // and floor-type queries.
            if (_entity is Floor)
            {
                _canBePlaced = CheckIfCanPlaceFloor();
            }
            else
            {
                _canBePlaced = CheckIfCanPlaceEntity();
            }
        }

        /// <summary>
        /// Takes the world position and snaps it to a grid that represents the collision services.
        /// </summary>
        /// <param name="worldPos">This is the world position we are snapping to the grid.</param>
        /// <returns>Returns a Vector3 of the snapped world position (y is set to zero).</returns>
        private Vector3 SnapToCollisionGrid(Vector3 worldPos)
        {
            // Doubling before rounding and halving after gives half-unit steps: x = 1.3 doubles to
            // 2.6, rounds to 3, and returns 1.5; Mathf.Round sends exact halves to the even value,
            // so 0.25 snaps to 0.
            Vector2 roundedPosition = new Vector2(
                Mathf.Round(worldPos.x * 2),
                Mathf.Round(worldPos.z * 2));
            return new Vector3(roundedPosition.x * 0.5f, 0, roundedPosition.y * 0.5f);
        }

        private Vector3 GetGroundPointOfMousePointer()
        {
            // The ray starts at the cursor's world point and runs along the camera's forward axis,
            // so every cursor ray is parallel rather than fanning out from the camera.
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Ray ray = new Ray(pos, Camera.main.transform.forward);
            _groundPlane.Raycast(ray, out float hit);
            Vector3 hitPosition = ray.GetPoint(hit);
            return hitPosition;
        }

        private bool CheckIfCanPlaceEntity()
        {
            // One flag per matrix cell, filled by every query below and then passed to the
            // highlight.
            bool[] collisions = new bool[_collisionMatrix.Matrix.Length];

            int layer = 0;

            _collisionService.GetNoFloorCollisions(
                _entityVisual.transform.position,
                _collisionMatrix,
                layer,
                collisions);
            _collisionService.GetEntityCollisions(
                _entityVisual.transform.position,
                _collisionMatrix,
                layer,
                collisions);

            // The floor-type query runs only for entities that report an expected floor type.
            FloorType? expectedFloorType = _entity.GetExpectedFloorType();

            if (expectedFloorType != null)
            {
                _collisionService.GetCollisionsFloorAtOfType(
                    _entityVisual.transform.position,
                    _collisionMatrix,
                    expectedFloorType.Value,
                    layer,
                    collisions);
            }

            int highlightLayer = GetHighlightLayer();
            // The previous highlight on this layer is hidden before the new one is drawn, so cells
            // that no longer collide lose their mark.
            _highlightService.HideHighlight(highlightLayer);

            _highlightService.HighlightCollisions(
                _entityVisual.transform.position,
                _collisionMatrix,
                collisions,
                highlightLayer);

            // Placement is allowed only when no cell was flagged.
            bool canBePlaced = !collisions.Any(b => b);
            return canBePlaced;
        }

        private bool CheckIfCanPlaceFloor()
        {
            bool[] collisions = new bool[_collisionMatrix.Matrix.Length];

            int layer = 0;
            // Floors skip the entity and floor-type queries and use this one alone.
            _collisionService.GetFloorCollisions(
                _entityVisual.transform.position,
                _collisionMatrix,
                layer,
                collisions);

            int highlightLayer = GetHighlightLayer();
            _highlightService.HideHighlight(highlightLayer);

            _highlightService.HighlightCollisions(
                _entityVisual.transform.position,
                _collisionMatrix,
                collisions,
                highlightLayer);

            bool canBePlaced = !collisions.Any(b => b);
            return canBePlaced;
        }

        private void HighlighForDeletion(EntityView entityView)
        {
            // Only the first MeshRenderer found is tinted but every SkinnedMeshRenderer is;
            // reading material gives each renderer its own material instance.
            MeshRenderer mesh = entityView.GetComponentInChildren<MeshRenderer>();
            if (mesh)
            {
                mesh.material.color = Color.red;
            }

            foreach (SkinnedMeshRenderer meshSkinned in entityView.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                meshSkinned.material.color = Color.red;
            }
        }

        private void RemoveHiglight(EntityView entityView)
        {
            // Colours are reset to white rather than to a stored value.
            MeshRenderer mesh = entityView.GetComponentInChildren<MeshRenderer>();
            if (mesh)
            {
                mesh.material.color = Color.white;
            }

            foreach (SkinnedMeshRenderer meshSkinned in entityView.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                meshSkinned.material.color = Color.white;
            }
        }

        private void CheckForRotation()
        {
            // Scrolling up turns -90° about the world up axis and scrolling down +90°; a frame
            // without scroll leaves the rotation as it was.
            if (Input.GetAxis("Mouse ScrollWheel") > 0f)
            {
                RotateLeft();
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
            {
                RotateRight();
            }
        }

        private void RotateLeft()
        {
            Rotate(-90f);
        }

        private void RotateRight()
        {
            Rotate(90f);
        }

        private void Rotate(float angle)
        {
            Quaternion rot = Quaternion.AngleAxis(angle, Vector3.up);
            // Each step is multiplied in front of the accumulated rotation, so two scrolls up give
            // -180°.
            _rotation = rot * _rotation;
            _entityVisual.transform.localRotation = _rotation;

            // Rotates a clone of the entity's matrix by the full accumulated rotation rather than
            // rotating the current copy again.
            _collisionMatrix = _entity.CollisionMatrix.Clone().RotateCollisionMatrix(_rotation);
        }

        /// <summary>
        /// Both placement checks hide and redraw this same highlight layer.
        /// </summary>
        private int GetHighlightLayer()
        {
            return 1;
        }
    }
}
