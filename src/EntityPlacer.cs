/*
 * Lets the player position an entity in the gym: either a newly bought one, previewed at the
 * middle of the camera view, or an already placed one whose visual is lifted off its view. The
 * placer's own transform is the drag handle. The visual is parented to it and a Draggable moves
 * it, and each drag or rotation reruns the collision check that enables the confirm button and
 * repaints highlight layer 1. The confirm widget's events lead to purchase or re-attachment,
 * cancel, delete or rotation. Confirming, cancelling from the widget or accepting a delete clears
 * the placement state, unpauses time and closes the placer window. Closing that window by any
 * other route cancels an active placement.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class EntityPlacer : MonoBehaviour, IEntityPlacerService
{
	/// <summary>
	/// Instantiated once in Awake as a child of the placer and kept hidden between placements.
	/// </summary>
	[SerializeField] GameObject ConfirmWidgetPrefab;

	/// <summary>
	/// Quest whose completion lifts the delete-button block set up in DisableButtonUnderLevel.
	/// </summary>
	[SerializeField]
	[QuestGUIDCheck]
	string DeleteButtonQuestTriggerID;

	IGymService _gym;
	IHighlightService _highlightService;
	IGymNavMeshBuilder _gymNavMeshBuilderService;
	ISoundService _soundService;
	CollisionService _collisionService;
	IAnalyticsService _analytics;
	PlacementSettings _placementSettings;
	IVFXService _vfx;

	/// <summary>
	/// Visual currently parented to the placer and dragged. For a purchase it is a fresh instance;
	/// for a move it is the view's own visual. Cleanup destroys whatever is still held here, so the
	/// move paths null it after giving the visual back.
	/// </summary>
	GameObject _draggableVisualEntity;
	/// <summary>
	/// Set only when moving a placed entity; it stays at its old spot until the move is confirmed.
	/// </summary>
	GameObject _draggableEntityView;
	/// <summary>
	/// Non-null while a placement is in progress; CheckPlace, ForceCancelPlacement and
	/// DisableButtonUnderLevel return early when it is null.
	/// </summary>
	PhysicalEntity _entity;
	bool _isBeingMoved;

	ConfirmWidget _confirmWidget;

	/// <summary>
	/// Rotation the player has built up, applied as the visual's local rotation.
	/// </summary>
	Quaternion _rotation;
	/// <summary>
	/// Working footprint that turns with the visual. It is cloned from the entity for purchases and
	/// replaced by RotateCollisionMatrix results on each turn.
	/// </summary>
	CollisionMatrix _collisionMatrix;
	ITimeController _timeController;

	/// <summary>
	/// Pushed at the start of a placement and on every drag step.
	/// </summary>
	public ReactiveProperty<Vector3> CurrentPosition { get; private set; }
	public bool DisableCancelOnPurchasedObject { get; set; }

	/// <summary>
	/// Written by the subscriptions in DisableButtonUnderLevel and read only in PlaceEntity, so a
	/// change shows on a later move.
	/// </summary>
	private bool DisableDeleteOnMovedObject { get; set; }

	/// <summary>
	/// Window status of the placer; writing true or false opens or closes it, and Start reacts to
	/// false.
	/// </summary>
	ReactiveProperty<bool> IsOpen { get; set; }

	bool IsDecoration => _entity is Decoration;

	/// <summary>
	/// The service is registered in Awake, ahead of any Start, so other components can look it up
	/// in their own Start.
	/// </summary>
	private void Awake() {
		GameObject confirmWidget = Instantiate(ConfirmWidgetPrefab, transform);

		_confirmWidget = confirmWidget.GetComponent<ConfirmWidget>();
		_confirmWidget.Confirmed += ConfirmPlaceAndClose;
		_confirmWidget.Canceled += CancelPlaceAndClose;
		_confirmWidget.Deleted += DeleteAndClose;
		_confirmWidget.RotateRight += RotateRight;
		_confirmWidget.IsRotationButtonVisible = true;
		_confirmWidget.gameObject.SetActive(false);

		CurrentPosition = new ReactiveProperty<Vector3>();

		ServiceLocator.Instance.RegisterService(this, 0);
	}

	private void Start() {
		var services = ServiceLocator.Instance;
		_gym = services.GetService<IGymService>();
		_highlightService = services.GetService<IHighlightService>();
		_gymNavMeshBuilderService = services.GetService<IGymNavMeshBuilder>();
		_soundService = services.GetService<ISoundService>();
		_collisionService = services.GetService<CollisionService>();
		_analytics = services.GetService<IAnalyticsService>();
		_placementSettings = services.GetService<ISettingsService>().Load<PlacementSettings>();
		_vfx = services.GetService<IVFXService>();
		_timeController = services.GetService<ITimeController>();

		IsOpen = ServiceLocator.Instance
			.GetService<IWindowService>()
			.GetWindowStatus(WindowType.EntityPlacer);

		// Closing the window from anywhere cancels the placement. After a confirm, Cleanup has
		// already nulled _entity, so the false written there makes ForceCancelPlacement return at
		// once.
		IsOpen.Subscribe(
			open => {
				if (!open) {
					ForceCancelPlacement();
				}
			}).AddTo(this);
	}

	/// <summary>
	/// Detaches the four widget handlers hooked up in Awake.
	/// </summary>
	private void OnDestroy() {
		_confirmWidget.Confirmed -= ConfirmPlaceAndClose;
		_confirmWidget.Canceled -= CancelPlaceAndClose;
		_confirmWidget.Deleted -= DeleteAndClose;
		_confirmWidget.RotateRight -= RotateRight;
	}

	/// <summary>
	/// Without a view a bought entity is previewed at the middle of the camera view; with one, the
	/// placed entity's visual is lifted out of the gym (and out of the collisions) to be moved.
	/// </summary>
	public void PlaceEntity(PhysicalEntity e, EntityView entityView = null, bool cannotBeDeleted = false) {
		_entity = e;
		_isBeingMoved = entityView != null;

		if (!_isBeingMoved) {
			_rotation = Quaternion.identity;
			// Purchases work on a clone of the footprint so that rotating the preview leaves the
			// entity's own matrix as it is.
			_collisionMatrix = e.CollisionMatrix.Clone();
			transform.position = Camera.main.GetPositionAtMiddleOfCamera();
			_draggableVisualEntity = Instantiate(e.VisualPrefab, transform);
			// A new purchase can't be deleted; its cancel button is hidden when
			// DisableCancelOnPurchasedObject is set.
			_confirmWidget.IsDeleteButtonVisible = false;
			_confirmWidget.IsCancelButtonVisible = !DisableCancelOnPurchasedObject;
		} else {
			_draggableEntityView = entityView.gameObject;
			_rotation = entityView.transform.rotation;
			// The footprint is turned to the view's rotation before removal, so the same cells
			// come out of the collision service and the entity doesn't collide with itself while
			// moving.
			_collisionMatrix = e.CollisionMatrix.RotateCollisionMatrix(_rotation);
			_collisionService.RemoveEntity(entityView, _collisionMatrix);

			transform.position = entityView.transform.position;
			_draggableVisualEntity = entityView.VisualGameObject;
			// The visual moves under the placer at zero offset but keeps its rotation, so dragging
			// the placer carries it while the view stays put.
			_draggableVisualEntity.transform.SetParent(transform);
			_draggableVisualEntity.transform.localPosition = Vector3.zero;
			_draggableVisualEntity.transform.localRotation = _rotation;

			// The outline marks the lifted object; confirm and cancel set it back to 0.
			foreach (var rend in _draggableVisualEntity.GetComponentsInChildren<Renderer>()) {
				rend.material.SetFloat("_OutlineWidth", 0.03f);
			}

			// Delete appears only if the caller allows it and the level block in
			// DisableDeleteOnMovedObject is off.
			_confirmWidget.IsDeleteButtonVisible = !cannotBeDeleted && !DisableDeleteOnMovedObject;
			_confirmWidget.IsCancelButtonVisible = true;
		}

		// A new Draggable is added for each placement. Tying the subscription to it means the
		// Destroy calls in confirm and cancel also end the drag updates.
		Draggable draggable = _draggableVisualEntity.AddComponent<Draggable>();
		draggable.DragTransform = transform;
		draggable.OnDrag().Subscribe(_ => {
			CurrentPosition.Value = transform.position;
			CheckPlace();
		}).AddTo(draggable);
		CurrentPosition.Value = transform.position;

		_confirmWidget.gameObject.SetActive(true);
		// The first check sets the confirm button and highlights for the starting spot before any
		// drag.
		CheckPlace();

		// Bubbles are hidden and time is paused for the whole placement; Cleanup turns the bubbles
		// back on, and each ending path unpauses.
		ServiceLocator.Instance.GetService<IVisitDirectorService>().AreComicsBubblesShown.Value = false;
		_timeController.Pause(true);
		IsOpen.Value = true;
	}

	public void ForceCancelPlacement() {
		if (_entity == null) {
			return;
		}
		CancelPlace();
	}

	public GameObject GetConfirmWidgetButton() {
		return _confirmWidget.ConfirmButton.gameObject;
	}

	void ConfirmPlaceAndClose() {
		Vector3 entityPosition = transform.position;
		entityPosition.y = 0.0f; // Place Objects on floor

		// Category sent to purchase and analytics: "machine" unless the entity is Furniture or
		// Decoration.
		string SummaryType = "machine";
		if (_entity is Furniture)
			SummaryType = "furniture";
		else if (_entity is Decoration)
			SummaryType = "decor";

		if (!_isBeingMoved) {
			// A new entity is created only if the purchase service calls onSuccess; an entity that
			// isn't IPurchasable creates nothing.
			IPurchasable purchasable = _entity as IPurchasable;
			if (purchasable != null) {
				PurchasableEntityData purchasableData = purchasable.GetPurchasable();

				var purchaseService = ServiceLocator.Instance.GetService<IPurchaseService>();
				System.Action onSuccess = () => { CreateNewEntity(entityPosition, _rotation); };

				purchaseService.Purchase(
					purchasableData.CoinsCost,
					purchasableData.GemsCost,
					onSuccess,
					SummaryType,
					purchasable.GetName(), 
					"-");
			}
		} else {
			_analytics.TrackEntityPlaced(SummaryType,_entity.Name, _isBeingMoved);

			// The view jumps to the floor-level spot and takes the visual's world rotation. The
			// visual then returns under it with identity local rotation, so the turn now lives on
			// the view.
			_draggableEntityView.transform.position = entityPosition;
			_draggableEntityView.transform.rotation = _draggableVisualEntity.transform.rotation;
			_draggableVisualEntity.transform.SetParent(_draggableEntityView.transform);
			_draggableVisualEntity.transform.localRotation = Quaternion.identity;
			_draggableVisualEntity.transform.localPosition = Vector3.zero;

			Renderer[] renderers = _draggableVisualEntity.GetComponentsInChildren<Renderer>();

			foreach (var rend in renderers) {
				rend.material.SetFloat("_OutlineWidth", 0f);
			}

			// The Draggable is removed and the field nulled before Cleanup, so Cleanup doesn't
			// destroy the visual that now belongs to the view.
			Destroy(_draggableVisualEntity.GetComponent<Draggable>());
			_draggableVisualEntity = null;

			// The view is re-registered with the footprint as rotated during the move.
			_collisionService.AddEntity(_draggableEntityView.GetComponent<EntityView>(), _collisionMatrix, false);
		}
		_vfx.Play(VFX.DustOnPlacement, transform.position);
		_soundService.PlaySfx("Placement");
		HideHighlight();
		Cleanup();
		_timeController.Pause(false);
		// The nav mesh is rebuilt after the layout has changed.
		_gymNavMeshBuilderService.UpdateNavMesh(false);

		IsOpen.Value = false;
	}

	private void CreateNewEntity(Vector3 entityPosition, Quaternion entityRotation) {
		GameObject newEntity = _gym.CreateEntityInsideGymAt(_entity, entityPosition, entityRotation);
	}

	void RotateRight() {
		Rotate(90f);
	}

	/// <summary>
	/// Each step turns about world up, on top of the turns already made. The footprint is turned by
	/// the step alone because it already holds the earlier steps; four RotateRight calls give 360
	/// degrees.
	/// </summary>
	private void Rotate(float angle) {
		Quaternion step = Quaternion.AngleAxis(angle, Vector3.up);
		_rotation = step * _rotation;
		_draggableVisualEntity.transform.localRotation = _rotation;

		_collisionMatrix = _collisionMatrix.RotateCollisionMatrix(step);
		CheckPlace();
	}

	private void CheckPlace() {
		if (_entity == null) {
			return;
		}

		EnablePlace(CheckIfCanPlace());
	}

	private bool CheckIfCanPlace() {
		if (_entity == null) {
			return false;
		}

		// One flag per footprint cell. The three queries mark into the same array, so any one of
		// them can block a cell.
		bool[] collisions = new bool[_collisionMatrix.Matrix.Length];

		_collisionService.GetNoFloorCollisions(transform.position, _collisionMatrix, 0, collisions);
		_collisionService.GetEntityCollisions(transform.position, _collisionMatrix, 0, collisions);
		FloorType? expectedFloorType = _entity.GetExpectedFloorType();
		_collisionService.GetCollisionsFloorAtOfType(transform.position, _collisionMatrix, expectedFloorType, 0, collisions);

		// Layer 1 is cleared and redrawn, so squares from the previous spot disappear and are
		// reused.
		int ExpectedLayer = 1;
		_highlightService.HideHighlight(ExpectedLayer);
		_highlightService.HighlightCollisions(transform.position, _collisionMatrix,
			collisions, ExpectedLayer);
		// A single true flag disables the confirm button.
		bool canFit = !collisions.Any(b => b);
		return canFit;
	}

	private void EnablePlace(bool enable) {
		_confirmWidget.IsConfirmButtonEnabled = enable;
	}

	void DeleteAndClose() {
		var popupController = ServiceLocator.Instance.GetService<IConfirmationDialogBoxController>();
		var flyingTextService = ServiceLocator.Instance.GetService<IFlyingTextService>();
		var coinService = ServiceLocator.Instance.GetService<ICoinsService>();
		var gemsCalculatorService = ServiceLocator.Instance.GetService<IGemsPopupService>();

		IPurchasable purchasable = _entity as IPurchasable;
		// Refund example: with CoinsCost 1000 and a redeemed percentage of 0.5, the player gets
		// 500 coins, and the cast drops any fraction. For a gem price, the percentage of gems is
		// converted to coins. An entity that isn't IPurchasable refunds 0.
		int coinsToGain = 0;
		if (purchasable != null) {
			PurchasableEntityData purchasableData = purchasable.GetPurchasable();
			if (purchasableData.GemsCost > 0) {
				coinsToGain = gemsCalculatorService.GemsToCoins((int)(purchasableData.GemsCost * _placementSettings.PercentOfPriceRedeemedOnDeletion));
			} else {
				coinsToGain = (int)(purchasableData.CoinsCost * _placementSettings.PercentOfPriceRedeemedOnDeletion);
			}
		}

		FlyingTextOptions flyingTextFromSelling = new FlyingTextOptions() {
			Type = FlyingTextType.Coins,
			Value = coinsToGain,
			WorldPos = transform.position + Vector3.up * 2
		};

		// Runs only if the popup is accepted; declining leaves the placement open and time paused.
		Action cleanUpAndUnpause = () => {
			HideHighlight();
			Cleanup();
			_timeController.Pause(false);
			IsOpen.Value = false;
		};

		popupController.ShowPopup(_placementSettings.ConfirmDeletionTitle
			, string.Format(_placementSettings.ConfirmDeletionContent, _entity.Name, CurrencyFormatter.CurrencyToString(coinsToGain, 1).TrimEnd(' '))
			, () => {
				coinService.Add(CoinsVerb.Reward, coinsToGain, true);
				flyingTextService.ShowFlyingText(flyingTextFromSelling);
				// The view is removed and destroyed. The visual, still parented to the placer, is
				// destroyed by Cleanup.
				_gym.RemoveEntity(_draggableEntityView);
				Destroy(_draggableEntityView);
				cleanUpAndUnpause();
			}
		);
	}

	/// <summary>
	/// For a purchase, the preview is simply dropped. For a move, the visual goes back to its view,
	/// which never left its old spot.
	/// </summary>
	void CancelPlace() {
		if (_isBeingMoved == false) {
			HideHighlight();
			Cleanup();
			_timeController.Pause(false);
			IsOpen.Value = false;
			return;
		}

		// diff undoes the turns made during this placement. For example, with the view at 0° and
		// one RotateRight, the visual is at 90° and diff is -90°, which brings the footprint back
		// to the view's orientation before it is re-added.
		Quaternion diff = _draggableEntityView.transform.rotation * Quaternion.Inverse(_draggableVisualEntity.transform.rotation);

		_draggableVisualEntity.transform.parent = _draggableEntityView.transform;
		_draggableVisualEntity.transform.localPosition = Vector3.zero;
		_draggableVisualEntity.transform.localRotation = Quaternion.identity;

		Destroy(_draggableVisualEntity.GetComponent<Draggable>());

		Renderer[] renderers = _draggableVisualEntity.GetComponentsInChildren<Renderer>();
		foreach (var rend in renderers) {
			rend.material.SetFloat("_OutlineWidth", 0f);
		}

		// Nulled so that Cleanup leaves the returned visual alone.
		_draggableVisualEntity = null;

		_collisionMatrix = _collisionMatrix.RotateCollisionMatrix(diff);

		_collisionService.AddEntity(_draggableEntityView.GetComponent<EntityView>(), _collisionMatrix, false);
		HideHighlight();
		Cleanup();
		_timeController.Pause(false);
	}

	/// <summary>
	/// On the move path CancelPlace doesn't close the window, so closing is done here.
	/// </summary>
	void CancelPlaceAndClose() {
		CancelPlace();
		IsOpen.Value = false;
	}

	void Cleanup() {
		// Destroys a leftover purchase preview; moved visuals were already handed back and nulled.
		if (_draggableVisualEntity) {
			Destroy(_draggableVisualEntity);
			_draggableVisualEntity = null;
		}
		ServiceLocator.Instance.GetService<IVisitDirectorService>().AreComicsBubblesShown.Value = true;
		_entity = null;
		_draggableEntityView = null;
		_confirmWidget.gameObject.SetActive(false);
	}

	void HideHighlight() {
		// Same layer that CheckIfCanPlace draws on.
		int tutorialLayer = 1;
		_highlightService.HideHighlight(tutorialLayer);
	}

	/// <summary>
	/// Blocking activation of delete button
	/// </summary>
	/// <returns>disposing composite of activation</returns>
	public CompositeDisposable DisableButtonUnderLevel() {
		// The caller owns the returned disposables. The result is empty when nothing is being
		// placed or when the quest is already done, in which case delete is unblocked.
		var disposables = new CompositeDisposable();
		if (_entity == null) {
			return disposables;
		}

		Quests.IQuestService questsSerivce = ServiceLocator.Instance.GetService<Quests.IQuestService>();
		if (questsSerivce.IsQuestCompleted(DeleteButtonQuestTriggerID)) {
			DisableDeleteOnMovedObject = false;
			return disposables;
		}

		var experienceService = ServiceLocator.Instance.GetService<ILevelXPService>();

		experienceService
			.Level
			.Subscribe(ExperienceHandler =>
			{
				// Delete stays blocked while the player's level is below the setting; with a
				// threshold of 5, level 3 blocks and level 5 does not.
				DisableDeleteOnMovedObject = _placementSettings.BlockEntityDeleteUnderLevel > ExperienceHandler;
			})
			.AddTo(disposables);

		questsSerivce
			.OnQuestCompleted()
			.Subscribe(QuestID =>
			{
				// Completing the trigger quest unblocks delete for good and disposes both
				// subscriptions.
				if (QuestID == DeleteButtonQuestTriggerID) {
					DisableDeleteOnMovedObject = false;
					disposables.Dispose();
				}
			})
			.AddTo(disposables);

		return disposables;
	}
}
