/*
 * Keeps a battery widget's segments in step with a Stamina value and animates charge changes on
 * its view. SetStamina must be called first: it records the maximum, sets the tier color and
 * width, and subscribes to stamina changes. Those changes update the view and the cached count
 * that both animate methods start from.
 */
using System;
using UniRx;

namespace BatteryWidget
{
    public class BatteryWidgetController
    {
        private int                        _stamina;
        private int                        _maxStamina;
        private IBatteryWidgetViewPresenter _viewPresenter;

        public BatteryWidgetController(IBatteryWidgetViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
        }

        public void SetStamina(Stamina stamina, Stamina maxStamina = null)
        {
            // Without a separate maximum, the stamina's own Value is the cap and its Type picks
            // the tier color.
            if (maxStamina == null)
                maxStamina = stamina;

            _maxStamina = maxStamina.Value;

            _viewPresenter.SetStaminaTier(maxStamina.Type);
            _viewPresenter.SetMaxStamina(maxStamina.Value);

            // Each call adds another subscription, and each stays live until the view presenter is
            // destroyed.
            stamina
                .OnChanged()
                .Subscribe(s =>
                {
                    _viewPresenter.SetStamina(s);
                    _stamina = s;
                })
                .AddTo(_viewPresenter);
        }

        public void ShowWidget(bool shouldShow)
        {
            _viewPresenter.SetVisible(shouldShow);
        }

        public void AnimateRecharge(int recharge)
        {
            // The target is clamped to the maximum: stamina 2 plus recharge 3 with max 4 gives 4.
            // The segments snap to the target, then the offset animation runs from the old cached
            // count.
            int to = _stamina + recharge;
            if (to > _maxStamina)
                to = _maxStamina;
            
            _viewPresenter.SetStamina(to);
            _viewPresenter.AnimateFromTo(_stamina, to);
        }

        public void AnimateDischarge(int discharge)
        {              
            // Segments are not changed here; only the offset animation runs, from the cached count
            // down by the discharge.
            _viewPresenter.AnimateFromTo(_stamina, _stamina - discharge);
        }

        public void StopAnimation()
        {
            _viewPresenter.StopAnimation();
        }
    }
}
