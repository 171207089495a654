/*
 * Drives the ascension window. It takes its services from the service locator and opens and closes
 * the view from the window status property. It keeps the cost label and the level, stamina and
 * max-regulars comparisons in step with crowns and customer tier. Data flows from reactive service
 * values into view setters; only the ascend handler changes crowns, tier and possibly the player
 * level. All subscriptions are tied to the view presenter's lifetime through AddTo.
 */
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AscensionWidget
{
    public class AscensionWidgetController
    {
        private readonly IAscensionWidgetViewPresenter _viewPresenter;
        private readonly IAscensionService _ascensionService;
        private readonly ICrownsService _crownsService;
        private readonly ISoundService _soundService;
        private readonly IVFXService _vfx;
        private readonly IAnalyticsService _analyticsService;
        private readonly TextsSettings _textsSettings;

        private ReactiveProperty<bool> IsOpen { get; set; }

        public AscensionWidgetController(IAscensionWidgetViewPresenter viewPresenter)
        {
            _viewPresenter  = viewPresenter;
            _ascensionService = ServiceLocator.Instance.GetService<IAscensionService>();
            _crownsService    = ServiceLocator.Instance.GetService<ICrownsService>();
            _soundService     = ServiceLocator.Instance.GetService<ISoundService>();
            _vfx = ServiceLocator.Instance.GetService<IVFXService>();
            _analyticsService = ServiceLocator.Instance.GetService<IAnalyticsService>();
            _textsSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<TextsSettings>();

            // This property comes from the window service for this window, so setting it to false
            // on close notifies every subscriber to it, including the one below.
            IsOpen = ServiceLocator.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.Ascension);

            IsOpen
                .Subscribe(open =>
                {
                    // A new random tip is set each time the window opens, before the view is
                    // shown.
                    if (open) {
                        UpdateTipText();
                    }
                    _viewPresenter.Open(open);
                })
                .AddTo(_viewPresenter);

            _viewPresenter.OnCloseButtonClicked()
                .Subscribe(_ => { IsOpen.Value = false; })
                .AddTo(_viewPresenter);

            _viewPresenter.OnAscendButtonClicked()
                .Subscribe(_ => TryToAscend())
                .AddTo(_viewPresenter);

            // CombineLatest emits once both sources have a value and again on each later change of
            // either, so the cost label is recomputed on crowns and on tier changes; the returned
            // Unit is discarded and the empty Subscribe only keeps the chain running.
            Observable.CombineLatest(_crownsService.Crowns, _ascensionService.CustomerTier,
                    (crowns, tier) =>
                    {
                        AscensionLevelData asData = _ascensionService.GetAscensionData(0); // get next level data

                        // A null next level means there is nothing to buy, so the label reads
                        // "TBA" while CanAscend still decides the button text color.
                        string cost = asData != null ? CurrencyFormatter.CurrencyToString(asData.CrownsCost) : "TBA";
                        bool allowedToClick = _ascensionService.CanAscend(crowns);

                        _viewPresenter.SetCost(cost, allowedToClick);

                        return Unit.Default;
                    })
                .Subscribe()
                .AddTo(_viewPresenter);

            _ascensionService.CustomerTier
                .Subscribe(tier =>
                {
                    Stamina now = _ascensionService.GetCustomerStamina();
                    // When there is no stamina one tier ahead, the next column repeats the current
                    // stamina.
                    Stamina next = _ascensionService.GetCustomerStamina(1) ?? now;

                    AscensionLevelData asData = _ascensionService.GetAscensionData(0); // next level
                    string levelNext = asData != null ? asData.Level.ToString() : "MAX LEVEL";

                    AscensionLevelData asDataNext = _ascensionService.GetAscensionData(1); // next next level
                    string levelNextNext = asDataNext != null ? asDataNext.Level.ToString() : "MAX LEVEL";

                    // With no next level the data at offset -1 fills the current max-regulars
                    // column, and since the next-next data is then also missing, both columns show
                    // that same value while both level labels read "MAX LEVEL".
                    if (asData == null)
                        asData = _ascensionService.GetAscensionData(-1);

                    string maxRegularsNext = asDataNext != null
                        ? asDataNext.MaxRegulars.ToString()
                        : asData.MaxRegulars.ToString();

                    _viewPresenter.SetStamina(now, next);
                    _viewPresenter.SetLevel(levelNext, levelNextNext);
                    _viewPresenter.SetMaxRegulars(asData.MaxRegulars.ToString(), maxRegularsNext);
                })
                .AddTo(_viewPresenter);
        }

        /// <summary>
        /// Ascends only when a next level exists and CanAscend accepts the current crowns. The tier
        /// is sent to analytics before Ascend runs, so it records the tier being left.
        /// </summary>
        private void TryToAscend()
        {
            AscensionLevelData asData = _ascensionService.GetAscensionData(0); // get next level data
            if (asData == null)
                return;

            if (!_ascensionService.CanAscend(_crownsService.Crowns.Value))
                return;
                
            _crownsService.Crowns.Value -= asData.CrownsCost;
            _analyticsService.TrackAscension(_ascensionService.CustomerTier.Value);
            _analyticsService.TrackCrownsSink("ascend", "other", asData.CrownsCost);
            _ascensionService.Ascend();
            _soundService.PlaySfx("Fanfare");
            
            // Confetti is played only when the locator returned a VFX service.
            if (_vfx != null)
            {
                _vfx.Play(VFX.AscensionConfetti, Vector3.zero);
            }
            
            ILevelXPService levelService = ServiceLocator.Instance.GetService<ILevelXPService>();
            // The player levels up only if the reached level equals the current level and
            // experience is exactly full. For example, level 5 with ExperienceNeeded 100 and
            // Experience 100 gives level 6 and experience 0.
            if (asData.Level == levelService.Level.Value &&
                levelService.ExperienceNeeded == levelService.Experience.Value)
            {
                ++levelService.Level.Value;
                levelService.Experience.Value = 0;
            }
        }

        private void UpdateTipText()
        {
            // Random.Range with int bounds excludes the upper bound, so any index into the tips
            // array is valid; the array must not be empty.
            _viewPresenter.SetHint(_textsSettings.AscensionWidgetTips[Random.Range(0, _textsSettings.AscensionWidgetTips.Length)]);
        }
    }
}
