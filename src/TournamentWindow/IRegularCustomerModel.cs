/*
 * Disposable tournament view of a regular. It has the name and reactive values for competition
 * status, play attempts and purchased attempts. Streams cover minigame eligibility, stats and
 * portrait. BuyPlayAttempt purchases one more attempt.
 */
using System;
using UniRx;
using UnityEngine;

namespace TournamentWindow
{
    public interface IRegularCustomerModel : IDisposable
    {
        string Name { get; }
        ReactiveProperty<bool> IsInCompetition { get; }
        ReactiveProperty<int> PlayAttempts { get; }
        ReactiveProperty<int> PurchasedAttempts { get; }

        IObservable<bool> CanPlayMinigame { get; }
        IObservable<int> Strength { get; }
        IObservable<int> Speed { get; }
        IObservable<int> Beauty { get; }
        IObservable<Sprite> Portrait { get; }

        void BuyPlayAttempt();
    }
}
