/*
 * Picks one equipment kind, matched by stamina type, and keeps its name, use count and target in
 * per-quest state. It counts uses by subscribing to each matching equipment view. Progress and a
 * formatted description are exposed for display.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Check/DailyCheckRandomEquipmentUse")]
	internal class DailyCheckRandomEquipmentUse : QuestCheck, IProgressCheck, IDisposable
	{
		class State
		{
			public string EquipmentName;

			public ReactiveProperty<int> EquipmentUsedAccumulator;
			public int Target;

			public State()
			{
				EquipmentUsedAccumulator = new ReactiveProperty<int>(0);
			}
		}

		[SerializeField] int BaseTarget = 15;
		[SerializeField] int GymLevelDivisor = 20;

		State _state;

		Subject<int> _onProgress;
		CompositeDisposable _lifecycleDisposable;
		CompositeDisposable _equipementDisposable;

		/// <summary>
		/// Only _lifecycleDisposable is tested, because OnCheckChanged creates both composites
		/// together.
		/// </summary>
		public void Dispose()
		{
			if (_lifecycleDisposable != null)
			{
				_lifecycleDisposable.Dispose();
				_equipementDisposable.Dispose();
			}
		}
		/// <summary>
		/// Counts the uses of one randomly chosen kind of equipment, kept in quest state; equipment
		/// placed or removed later is followed by subscribing again.
		/// </summary>
		public override IObservable<bool> OnCheckChanged(string id)
		{
			// These fields live on the asset, so a second call disposes the first call's
			// subscriptions before replacing them. OnProgress and OnDescriptionChange read _state,
			// so they need this method to have run first.
			Dispose();
			// The state is fetched by quest id. A name and count already saved survive this call,
			// so progress resumes.
			_state = ServiceLocator.Instance.GetService<QuestService>().GetQuestState<State>(id);
			_onProgress = new Subject<int>();
			_lifecycleDisposable = new CompositeDisposable();
			_equipementDisposable = new CompositeDisposable();

			SelectGymEquipment();
			SubscribeToEquipmentUse();

			ServiceLocator.Instance.GetService<IGymService>().AllEntities
				.ObserveCountChanged()
				.Subscribe(_ => SubscribeToEquipmentUse())
				.AddTo(_lifecycleDisposable);
			// Forwards each count to _onProgress, which feeds OnProgress and the description.
			_state.EquipmentUsedAccumulator
				.Subscribe(count => _onProgress.OnNext(count))
				.AddTo(_lifecycleDisposable);

			// The target is read on every emission. For example, a count of 12 against a target of
			// 13 gives false, and the next use gives true.
			return _state.EquipmentUsedAccumulator.Select(count => count >= GetTargetProgress());
		}

		public IObservable<string> OnDescriptionChange(string description)
		{
		    return OnProgress().Select(progress => FormatDesciption(description, progress))
                .StartWith(FormatDesciption(description, _state.EquipmentUsedAccumulator.Value));
		}
		public IObservable<int> OnProgress()
		{
			return _onProgress
				.StartWith(_state.EquipmentUsedAccumulator.Value);
		}

		void SubscribeToEquipmentUse()
		{
			var gymService = ServiceLocator.Instance.GetService<IGymService>();
			// Clearing first disposes the old per-view subscriptions. Without it, a rebuild would
			// add a second subscription per view, and each use would count twice.
			_equipementDisposable.Clear();
			gymService.AllEquipmentViews
				.Where(e => e.Equipment.Name == _state.EquipmentName)
				.ForEach(e =>
				{
					_equipementDisposable.Add(
						e.OnUsed()
						.Subscribe(_ => _state.EquipmentUsedAccumulator.Value += 1));
				});
		}
		string FormatDesciption(string description, int progress)
		{
			// The displayed progress is capped at the target, so 17 uses against a target of 13
			// shows as 13. The format arguments are the equipment name as {0}, progress as {1} and
			// target as {2}.
			if(progress > GetTargetProgress())
			{
				progress = GetTargetProgress();
			}
			return string.Format(description, _state.EquipmentName, progress, GetTargetProgress());
		}

        void SelectGymEquipment()
		{
			// A name already in state means the choice was made before. The name and the target
			// are then kept as they are.
			if (!string.IsNullOrEmpty (_state.EquipmentName))
				return;
			
			var gym = ServiceLocator.Instance.GetService<IGymService>();
			var ascensionService = ServiceLocator.Instance.GetService<IAscensionService>();
			var settings = ServiceLocator.Instance.GetService<ISettingsService>();
			var levelXp = ServiceLocator.Instance.GetService<ILevelXPService>();

			// Keeps the views whose stamina-change type equals the tier-0 customer stamina type.
			// If none match, the first equipment from settings is used instead.
			var possibleEquipment = gym.AllEquipmentViews
				.Where(equipment => equipment.GymEquipment.Usable.StaminaChange.Type == ascensionService.GetCustomerStamina(0).Type)
				.ToArray();
			
			string equipmentName = possibleEquipment.Count() > 0 ?
				possibleEquipment.xGetRandomItem().Equipment.GetName() :
				settings.GetGymEquipment()[0].GetName();

			_state.EquipmentName = equipmentName;
			// Integer division lowers the target by one per divisor step of level. For example,
			// level 45 with divisor 20 and base 15 gives 15 − 2 = 13.
			_state.Target = BaseTarget - levelXp.Level.Value / GymLevelDivisor;
		}

	    public int GetTargetProgress()
		{
		    return _state.Target;
		}
	}
}
