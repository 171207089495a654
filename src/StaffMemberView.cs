/*
 * Builds a staff member's visible character from its `Contract` and hands the finished view to the
 * runner service. `Awake` creates the entity container. `Start` then does four things: it picks a
 * male or female model and a body material indexed by staff type, clones the model under `Visual`,
 * applies optional customization, and registers the agent, animator, exit and target entities.
 * Subclasses supply the target through `GetTarget`. `Dismiss` flags the `ExitGymEntity` registered
 * in `Start`.
 */
using AI;
using UnityEngine;

public class StaffMemberView : MonoBehaviour, IStaffMemberView, IPhysical
{
	[SerializeField]
	protected Transform Visual;

	private VisitDirectorSettings _visitDirectorSettings;

	protected StaffSettings _staffSettings;
	protected RunnerService _runnerService;

	public StaffContract Contract { get; set; }
	public EntityContainer EntityContainer { get; private set; }

	public Vector3 Position { get => transform.position; set => transform.position = value; }
	public Quaternion Rotation { get => transform.rotation; set => transform.rotation = value; }
	public Transform Transform => transform;

	/// <summary>
	/// The container is created here rather than in `Start`, so it already exists when `Start`
	/// fills it and when other scripts reach it through `EntityContainer`.
	/// </summary>
	private void Awake()
	{
		EntityContainer = new EntityContainer();
	}

	protected virtual void Start()
	{
		_runnerService = Singleton<ServiceLocator>.Instance.GetService<RunnerService>();

		ISettingsService settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();

		_visitDirectorSettings = settings.Load<VisitDirectorSettings>();
		_staffSettings = settings.Load<StaffSettings>();

		// `Contract` must be assigned before `Start` runs, since both the model and the material
		// are chosen from its `Sex` and `StaffType`.
		GameObject modelPrefab;
		Material modelMaterial;
		if (Contract.Sex == CustomerSex.Male)
		{
			modelPrefab = _visitDirectorSettings.MaleModel;
			// The material arrays are indexed by the integer value of `StaffType`, so each array
			// needs an entry for every staff type value used.
			modelMaterial = _staffSettings.MaleStaffMembersBodyMaterial[(int)Contract.StaffType];
		}
		else
		{
			modelPrefab = _visitDirectorSettings.FemaleModel;
			modelMaterial = _staffSettings.FemaleStaffMembersBodyMaterial[(int)Contract.StaffType];
		}

		GameObject clone = Instantiate(modelPrefab, Visual);

		// The material is set on the renderer of the clone's `Body` child, found through
		// `xFindChild`, and replaces the prefab's own body material.
		Renderer bodyRend = clone.transform.xFindChild("Body").GetComponent<Renderer>();
		bodyRend.material = modelMaterial;

		CharacterCustomization customization = clone.GetComponent<CharacterCustomization>();
		if (customization != null)
		{
			customization.Customize(Contract.CharacterVisualData, Contract.Sex);
		}

		// One `Animator`, taken from the clone's root, is shared by `CustomerAgent` and
		// `AnimatorEntity`; the `NavMeshAgent` comes from this object, not from the clone.
		Animator anim = clone.transform.GetComponent<Animator>();

		EntityContainer.AddEntity(new CustomerAgent(GetComponent<UnityEngine.AI.NavMeshAgent>(), anim));
		EntityContainer.AddEntity(new AnimatorEntity(anim));
		EntityContainer.AddEntity(new ExitGymEntity());
		EntityContainer.AddEntity(this);
		EntityContainer.AddEntity(GetTarget());

		// This is called last, so every entity is already in the container when the runner service
		// receives this view.
		_runnerService.RunStaffMember(this);
	}

	public void SetStartingPos()
	{
		ITargetPosition target = GetTarget();
		if (target.Target != null)
			Position = target.Target.position;
	}

	public void Dismiss()
	{
		EntityContainer.GetEntity<ExitGymEntity>().Exit = true;
	}

	protected virtual ITargetPosition GetTarget()
	{
		return null;
	}

	/// <summary>
	/// Explicit interface member that exposes this component's `gameObject` through
	/// `IStaffMemberView`.
	/// </summary>
	GameObject IStaffMemberView.gameObject => gameObject;
}
