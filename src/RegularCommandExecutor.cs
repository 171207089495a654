/*
 * Drives one regular's command list. Player actions append commands to the regular's Commands
 * collection, and one coroutine, started by StartCommandsExecutionAndInput, reads the head each
 * frame and plays it out through the runner and coroutine behaviours. The list accepts one command
 * unless the command is Retire or replaces a running walk. A command named "Use" reserves its
 * entity when it is enqueued and gives up the reservation when it is popped or cancelled. The loop
 * first finishes any equipment use left in the restored state, then dispatches commands until it
 * executes a Retire.
 */
using System.Collections.Generic;
using System.Linq;
using AI;
using MEC;
using UniRx;
using UnityEngine;
using Cloud;

public class RegularCommandExecutor
{
	/// <summary>
	/// Capacity checked by IsQueueFull. EnqueueCommand accepts a new command only below this count,
	/// unless the command is Retire or replaces a walk.
	/// </summary>
	private const int	COMMANDS_MAX_QUEUE = 1;
	
	/// <summary>
	/// Head command while the loop works on it, and null between commands. EnqueueCommand reads it
	/// to decide whether a running walk can be replaced.
	/// </summary>
	public CustomerCommand CommandBeingExecuted { get; private set; }

	private readonly string _tagInputCommands = "InputCommands";
	private readonly string _tagGoToCommand = "GoToCommand";
	/// <summary>
	/// Handle of the GoTo walk now running. EnqueueCommand kills it when a new command takes its
	/// place.
	/// </summary>
	private CoroutineHandle _goToHandle;

    /// <summary>
    /// Set by Retire. After that, EnqueueCommand drops every command and the idle bubble stops.
    /// </summary>
    private bool _isRetiring;

	/// <summary>
	/// Seconds spent with an empty list while a task is still open. It is reset once a command
	/// starts.
	/// </summary>
	private float _idle;

    private readonly CustomerAgent _stateAgent;
    private readonly CustomerSettings _settings;
	private readonly RunnerService _runnerService;
	private readonly Runner _commandRunner;

	private readonly RegularCustomer _regularCustomer;
	private readonly IAnalyticsService _analytics;
	private readonly IGymService _gymService;

	/// <summary>
	/// Takes the agent from the customer's entity container, so the container must already exist.
	/// The runner is bound to the same container.
	/// </summary>
	public RegularCommandExecutor(RegularCustomer regularCustomer)
	{
		_regularCustomer = regularCustomer;
        _runnerService = Singleton<ServiceLocator>.Instance.GetService<RunnerService>();
        _analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
        _gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
        var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        _settings = settings.Load<CustomerSettings>();

        var entityContainer = _regularCustomer.EntityContainer;
        _stateAgent = entityContainer.GetEntity<CustomerAgent>();
        _commandRunner = new Runner(_regularCustomer, entityContainer, "tag_RegularCustomerCommandRunner");
	}

	/// <summary>
	/// Catches up on the time spent away. When the saved data reports seconds since the save, the
	/// runner service plays the regular's queue out over that span. Zero or negative time does
	/// nothing.
	/// </summary>
	public void FinishQueueOffline()
	{
        PlayerCloudData playerData = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData();
        var offlineTime = playerData.SecondsPassedSinceSave;
		if (offlineTime > 0)
		{
			_runnerService.FinishRegularQueue(_regularCustomer, offlineTime);
		}
	}

	public void StartCommandsExecutionAndInput()
	{
		Timing.RunCoroutine(DoCommands(), _tagInputCommands);
	}

	/// <summary>
	/// Drops a command without running it. Like PopCommand, it first frees the entity reserved by a
	/// "Use" command.
	/// </summary>
	public void CancelCommand(CustomerCommand cmd)
	{
		if (cmd.Name == "Use")
		{
			cmd.EntityView.ClearReservation(_regularCustomer);
		}
		Debug.LogFormat("#RegularCommands# {0} cancel {1}", _regularCustomer.Name, cmd.Name);

		_regularCustomer.Commands.Remove(cmd);
	}

	public void EnterGym()
	{
		_commandRunner.Run(CustomerBehaviours.EnterGym<CoroutineHandle>(_commandRunner));
	}

	/// <summary>
	/// Retire is enqueued before the flag is set, because EnqueueCommand rejects everything once
	/// _isRetiring is true. The satisfaction bubble appears only if every task reached its target,
	/// which All also reports for an empty task list.
	/// </summary>
	public void Retire() 
	{
		EnqueueCommand(new CustomerCommand {Name = "Retire"});
		_isRetiring = true;

		if (_regularCustomer.Tasks.All(t => t.Used.Value >= t.Target))
		{
			_regularCustomer.ComicsBubble.ShowSatisfaction();
		}

		Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>().TrackRegularRetire();
	}

	/// <summary>
	/// Only enqueues. The walk in progress is replaced only when EnqueueCommand finds a GoTo being
	/// executed as the sole command.
	/// </summary>
	public void ReplaceGoTo(Vector3 newDestination)
	{
		var goToCommand = new CustomerCommand {Name = "GoTo", Position = newDestination};
		EnqueueCommand(goToCommand);
	}

	public void EnqueueEntityUse(UsableEntityView usableEntityView)
	{
		EnqueueCommand(new CustomerCommand { Name = "Use", EntityView = usableEntityView });
	}

	/// <summary>
	/// Joins the bed's own queue only when the command list has room. The Heal command stores the
	/// bed position, but DoCommands walks to the bed's CustomerEntry instead.
	/// </summary>
	public void EnqueueMassueseBed(MasseuseBedView bed)
	{
		if (IsQueueFull())
		{
			return;
		}
		bed.Enqueue(_regularCustomer);
		EnqueueCommand (new CustomerCommand {Name = "Heal", Position = bed.transform.position});
	}

	private bool IsQueueFull()
	{
		return _regularCustomer.Commands.Count >= COMMANDS_MAX_QUEUE;
	}

	/// <summary>
	/// The command loop. Each pass yields a frame, then dispatches the head command by name to
	/// Retire, GoTo, Heal, or a use of its EntityView. Every path removes its command through
	/// PopCommand, and only Retire ends the coroutine.
	/// </summary>
	private IEnumerator<float> DoCommands()
	{
		var equipmentUse = _regularCustomer.StateEquipmentUse;
		var commands = _regularCustomer.Commands;

		// A Target restored from saved state means the regular was mid-use. That use is played to
		// the end before the normal loop starts, then its command is popped.
		if (equipmentUse.Target != null)
		{ //... but he hasn't finish his previous time.
			CommandBeingExecuted = commands.FirstOrDefault();

			if (equipmentUse.Target is GymEquipmentView)
			{
				yield return _commandRunner.WaitFor(_commandRunner.Run(RegularCustomerBehaviours.FullyUseGymEquipment<CoroutineHandle>(_commandRunner)));
			}
			else
			{
				yield return _commandRunner.WaitFor(_commandRunner.Run(RegularCustomerBehaviours.FullyUseFurniture<CoroutineHandle>(_commandRunner)));
			}

			if (equipmentUse.Target != null && CommandBeingExecuted == null)
			{
				Debug.LogError("#RegularCommands# BUG - no command executed but equipment target not empty: " + equipmentUse.Target.name);
			}
			PopCommand();
		}

		while (true)
		{
			// Yielding at the top makes every continue path wait a frame, so the loop never spins
			// within one frame.
			yield return Timing.WaitForOneFrame;

			if (equipmentUse.Target != null && equipmentUse.Target.InUse)
			{ //hes needed for some weird cases when command has -> cancel teh command -> command still have here
				continue;
			}

			// The first task whose Used count differs from its Target. Null means every task is
			// done.
			var nextTask = _regularCustomer.GetNextTask();

			CommandBeingExecuted = commands.FirstOrDefault();

			if (CommandBeingExecuted == null)
			{
				// RetireRegular is called again on every frame that the list stays empty with no
				// task left.
				if (nextTask == null)
				{
					Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>().RetireRegular(_regularCustomer.Name);
					continue;
				} 
				
				if (!_isRetiring)
				{ //let know player he has something to do
					// Subtracting the interval keeps the remainder, so the bubble repeats at that
					// interval. For example, with an interval of 10 and _idle reaching 10.02, the
					// bubble shows and _idle drops to 0.02.
					_idle += Time.deltaTime;
					if (_idle > _settings.RegularShowBubbleAfterSecondsIdle)
					{
						if (_regularCustomer.Stamina.Value == 0)
						{
							_regularCustomer.ComicsBubble.ShowNeedRest ();
						}
						else
						{
							_regularCustomer.ComicsBubble.ShowWantToTrain ();
						}
						
						_idle -= _settings.RegularShowBubbleAfterSecondsIdle;
					}
				}
				
				continue;
			}

            _idle = 0;
			
			// Starting any command frees the regular's spot at reception.
			var reception = _gymService.Reception;
			reception.FreeSpot(_regularCustomer);

			
			//Retire
			if (CommandBeingExecuted.Name == "Retire")
			{
				// After the exit walk, Retire is popped. The rest are then cancelled from the
				// back, so indices stay valid and each reservation is cleared. The break ends the
				// coroutine.
				yield return _commandRunner.WaitFor(_commandRunner.Run(CustomerBehaviours.ExitGym<CoroutineHandle>(_commandRunner)));
				PopCommand();

				for (int i = _regularCustomer.Commands.Count - 1; i >= 0; i--)
				{
					CancelCommand(_regularCustomer.Commands[i]);
				}
				break;
			}
			//GoTo
			if (CommandBeingExecuted.Name == "GoTo")
			{

				// Its handle is kept so EnqueueCommand can kill this walk when a new order
				// replaces it.
				var goTo = Timing.RunCoroutine(Behaviours.GoTo<CoroutineHandle>(_commandRunner, CommandBeingExecuted.Position, 0.6f), _tagGoToCommand);
				_goToHandle = goTo;
				yield return Timing.WaitUntilDone(goTo);

				// If EnqueueCommand killed this walk, the new command was appended behind it. This
				// pop removes the old GoTo, and the new command becomes the head.
				PopCommand();
				continue;
			}
			//Heal
			if (CommandBeingExecuted.Name == "Heal")
			{
				// The regular waits its turn in the bed's queue, then lies there for the recovery
				// time, which is longer when no masseuse is hired.
				var bed = _gymService.MasseuseBed;
				var goToBed = Timing.RunCoroutine(Behaviours.GoTo<CoroutineHandle>(_commandRunner, bed.CustomerEntry.position, 0.6f));
				yield return Timing.WaitUntilDone(goToBed);
				// Waits while another regular heads the bed queue. An empty queue also lets this
				// regular through.
				while (bed.RegularQueue.Count > 0 && bed.RegularQueue[0] != _regularCustomer)
				{
					yield return Timing.WaitForOneFrame;
				}
				yield return _commandRunner.WaitFor(_commandRunner.Run(Behaviours.SnapToTransform<CoroutineHandle>(_commandRunner, bed.CustomerEntry, 0.4f)));

				var masseuse = Singleton<ServiceLocator>.Instance.GetService<IStaffService>().GetStaffView<Masseuse>();
				// For example, with a base of 20 and an extra of 10, recovery takes 20 seconds
				// with a masseuse and 30 without one.
				var recoveryTime = _settings.RegularInjuryRecoveryBaseDuration;
				if (masseuse != null)
				{
					masseuse.Massage();
				}
				else
				{
					recoveryTime += _settings.RegularInjuryExtraTimeWithoutMasseuse;
				}
				yield return Timing.WaitForSeconds(recoveryTime);
				if (masseuse != null)
				{
					masseuse.StopMassage();
				}

				// Leaving the bed queue lets the next regular's wait loop above go on.
				bed.Dequeue();
				PopCommand();
				continue;
			}
			//Go do command
			var entityView = CommandBeingExecuted.EntityView;
			var gymEquipment = entityView.Equipment as GymEquipment;
			var furniture = entityView.Equipment as Furniture;

			var equipmentPos = entityView.transform.position;
			// Stops within 2 units of the entity, where point walks above stop within 0.6.
			var goToHandle = Timing.RunCoroutine(Behaviours.GoTo<CoroutineHandle>(_commandRunner, equipmentPos, 2));
			yield return Timing.WaitUntilDone(goToHandle);

			// Waits until no one else is using the entity.
			while (entityView.InUse)
			{
				yield return Timing.WaitForOneFrame;
			}

			//Check if command is the same as currently worked task
			//Show Speech Bubble if not
			var currentEquipmentTask = nextTask as UseEquipmentTask;
			var currentFurnitureTask = nextTask as UseFurnitureTask;

			// If the open task trains a different stat, or the entity is not gym equipment, the
			// command is dropped with a bubble naming the wanted stat.
			if (currentEquipmentTask != null)
			{
				var gymEquipmentIsDifferent = gymEquipment == null || (gymEquipment != null && gymEquipment.CompetitionStat != currentEquipmentTask.EquipmentStat);

				if (gymEquipmentIsDifferent)
				{
					_regularCustomer.ComicsBubble.ShowWantToTrainOn(currentEquipmentTask.EquipmentStat);
					PopCommand();
					continue;
				}
			}

			if (currentFurnitureTask != null)
			{
				var differentFurniture = furniture == null || (furniture != null && furniture.Flavour != currentFurnitureTask.FurnitureFlavour);

				if (differentFurniture)
				{
					_regularCustomer.ComicsBubble.ShowSadFace();
					PopCommand();
					continue;
				}
			}

			//Execute command
			if (entityView.CanBeAddedToRegularQueue(_regularCustomer) && entityView.CanBeSelectedForUse(_regularCustomer))
			{
				// Setting Target marks the regular as holding this entity. This is what the top of
				// the loop waits on and what restored state resumes.
				equipmentUse.Target = entityView;

				var straddle = _commandRunner.Run(CustomerBehaviours.StraddleEquipment<CoroutineHandle>(_commandRunner));
				yield return Timing.WaitUntilDone(straddle);

				var currentEntity = entityView;
				// Repeats the use while the next queued command targets the same entity, staying
				// straddled between rounds. Each round pops its own command.
				do
				{
					if (entityView is GymEquipmentView)
					{
						straddle = _commandRunner.Run(RegularCustomerBehaviours.UseGymEquipment<CoroutineHandle>(_commandRunner));
					}
					else
					{
						straddle = _commandRunner.Run(CustomerBehaviours.UseFurniture<CoroutineHandle>(_commandRunner));
					}

					yield return Timing.WaitUntilDone(straddle);
					PopCommand();

					//is operation can be repeated
					if (commands.Count < 1 //player changed his mind
						|| !currentEntity.CanBeAddedToRegularQueue(_regularCustomer) //stamina is drained or other condition is not met
						|| !entityView.CanBeSelectedForUse(_regularCustomer)) //its not allowed for current mood
					{ // don't repeat
						break; 
					}

					// The new head becomes current, and the loop condition checks whether it is
					// for the same entity.
					CommandBeingExecuted = commands[0];
				} while (CommandBeingExecuted.EntityView == currentEntity);

				// Unstraddles once, after the last round.
				yield return _commandRunner.WaitFor(_commandRunner.Run(CustomerBehaviours.UnstraddleEquipment<CoroutineHandle>(_commandRunner)));
			}
			else
			{ // operation cancelled

				if (entityView is GymEquipmentView)
				{
					if (_regularCustomer.Stamina.Value <= 0)
					{
						_regularCustomer.ComicsBubble.ShowNeedRest();
					}
					else if (_regularCustomer.Stamina.Value + gymEquipment.Usable.StaminaChange.Value < 0)
					{
						_regularCustomer.ComicsBubble.ShowNotEnoughStamina();	
					}
				}
				else if (entityView is FurnitureView &&_regularCustomer.Stamina.Value == _regularCustomer.MaxStamina.Value)
				{
					//reg is not tired, don't want to work with furniture
					_regularCustomer.ComicsBubble.ShowWantToTrain();
				}

				// The refused command is popped so the loop moves on.
				PopCommand();
			}
		}
	}

	/// <summary>
	/// Adds a command unless the regular is retiring. A "Use" command reserves its entity as soon
	/// as it is accepted.
	/// </summary>
	private void EnqueueCommand(CustomerCommand cmd)
	{
        if (_isRetiring)
        {
            return;
        }

		var replace = false;
		// Replacement applies only when the walk is the sole command. The agent is stopped and the
		// walk is killed, so the GoTo branch pops it.
		if (CommandBeingExecuted != null && CommandBeingExecuted.Name == "GoTo" && _regularCustomer.Commands.Count == 1)
		{
			//regular go somewhere for filling a task. player made task to go somewhere absolutelly different.
			_stateAgent.IsStopped = true;
			Timing.KillCoroutines(_goToHandle);
			replace = true;
		}

		// When the queue is full and neither exception applies, the command is dropped without
		// notice.
		if (!IsQueueFull() || cmd.Name == "Retire" || replace)
		{
			Debug.LogFormat("#RegularCommands# {0} enqueue {1}", _regularCustomer.Name, cmd.Name);
			_analytics.TrackRegularCommand(cmd);
            _regularCustomer.Commands.Add(cmd);

			if (cmd.Name == "Use")
			{
				cmd.EntityView.Reserve(_regularCustomer);
			}
		}
	}

	/// <summary>
	/// Removes the head command and frees a "Use" reservation. It also clears CommandBeingExecuted,
	/// so EnqueueCommand stops treating a walk as replaceable.
	/// </summary>
	private void PopCommand()
	{
		var popedCommand = _regularCustomer.Commands[0];
		Debug.LogFormat("#RegularCommands# {0} poping {1}", _regularCustomer.Name, popedCommand.Name);
		if (popedCommand.Name == "Use")
		{
			popedCommand.EntityView.ClearReservation(_regularCustomer);
		}
		CommandBeingExecuted = null;
		_regularCustomer.Commands.RemoveAt(0);
	}
}
