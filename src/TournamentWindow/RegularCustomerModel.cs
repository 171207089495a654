/*
 * Adapts one regular customer for the tournament window. It mirrors competition state from the
 * competitions service (in competition, play attempts, purchased attempts) into reactive
 * properties. Stats are exposed as streams that begin with the current value and emit again on
 * each stats change. The service subscriptions live in a composite disposable, and Dispose
 * releases them.
 */
using System;
using UniRx;
using UnityEngine;

namespace TournamentWindow
{
    public class RegularCustomerModel : IRegularCustomerModel, IDisposable
    {
        private readonly CompositeDisposable _disposables;
        private readonly ICompetitionsService _competitionService;
        private readonly RegularCustomer _regular;

        public RegularCustomerModel(RegularCustomer regular)
        {
            _regular = regular;
            _disposables = new CompositeDisposable();
            _competitionService = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
            // Name must be set before the subscriptions below, which key the service streams by
            // it.
            Name = regular.Name;

            IsInCompetition = new ReactiveProperty<bool>();
            PlayAttempts = new ReactiveProperty<int>();
            PurchasedAttempts = new ReactiveProperty<int>();
            // Each service stream writes into its matching property, so subscribers to the
            // property see the service's values.
            _competitionService.OnIsInCompetitionChanged(Name).Subscribe(value => IsInCompetition.Value = value).AddTo(_disposables);
            _competitionService.OnPlayAttemptsChanged(Name).Subscribe(value => PlayAttempts.Value = value).AddTo(_disposables);
            _competitionService.OnPurchasedAttemptsChanged(Name).Subscribe(value => PurchasedAttempts.Value = value).AddTo(_disposables);

            var stats = regular.Stats;
            // The factory form of StartWith reads the stat at subscription time. Select ignores
            // the change payload and reads the stat again, so any stats change emits on all three
            // streams.
            Strength = stats.OnChanged.Select(_ => stats.Strength).StartWith(() => stats.Strength);
            Speed = stats.OnChanged.Select(_ => stats.Speed).StartWith(() => stats.Speed);
            Beauty = stats.OnChanged.Select(_ => stats.Beauty).StartWith(() => stats.Beauty);
        }

        public String Name { get; private set; }

        public ReactiveProperty<Boolean> IsInCompetition { get; private set; }

        public ReactiveProperty<Int32> PlayAttempts { get; private set; }

        public ReactiveProperty<Int32> PurchasedAttempts { get; private set; }

        public IObservable<bool> CanPlayMinigame
        {
            get
            {
                // Emits a single true, then completes.
                return Observable.Return(true);
            }
        }

        public IObservable<Int32> Strength { get; set; }

        public IObservable<Int32> Speed { get; set; }

        public IObservable<Int32> Beauty { get; set; }
      
        public void BuyPlayAttempt()
        {
            _competitionService.PurchasePlayAttempt(Name);
        }

        public IObservable<Sprite> Portrait
        {
            get
            {
                var service = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();
                // Asks the photo studio service again on each read, returning a new observable
                // each time.
                return service.GetSpriteFor(_regular.State.CharacterVisualData, _regular.CustomerSex, this.Name);
            }
        }

        public void Dispose()
        {
            // Afterwards the properties keep their last values but stop updating.
            _disposables.Dispose();
        }
    }
}
