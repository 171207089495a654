/*
 * Acts as the Unity view for the cleanliness widget: fill bar, percentage, clean or dirty icon,
 * supply count, recharge time and clean button. The theme is loaded once, in Awake, so
 * SetCleanliness needs Awake to have run first.
 */
using UnityEngine;
using MVC;
using UnityEngine.UI;
using UniRx;

namespace RenneTro {
  public class RenneTroWidgetViewPresenter : BaseViewPresenter, IRenneTroWidgetViewPresenter {
    [SerializeField] GameObject Base;
    [SerializeField] Image CleanlinessBar;
    [SerializeField] Text CleanlinessText;
    [SerializeField] GameObject CleanGymIcon;
    [SerializeField] GameObject DirtyGymIcon;

    [SerializeField] Text CleaningSuppliesText;
    [SerializeField] Text CleaningSuppliesRechargeTimeText;
    [SerializeField] Button CleanGymButton;
    [SerializeField] GameObject TimerDescription;

    ThemeSettings _theme;

    void Awake () {
      _theme = Singleton<ServiceLocator> .Instance .GetService<ISettingsService> () .Load<ThemeSettings> ();
    }

    public void SetVisible (bool visible) {
      Base.SetActive (visible);
    }

    public IObservable<Unit> OnCleanGymButtonClicked () {
      return CleanGymButton.OnClickAsObservable ();
    }

    public void SetCleaningSupplies (int supplies) {
      CleaningSuppliesText.text = supplies.ToString ();
    }

    public void SetCleaningSuppliesTime (string time) {
      CleaningSuppliesRechargeTimeText.text = time;
    }

    /// <summary>
    /// Takes cleanliness as a 0 to 1 bar fill, and only values above 0.5 count as clean. For
    /// example, 0.5 shows the dirty icon, the negative color and "50", while 0.734 shows the clean
    /// icon and "73".
    /// </summary>
    public void SetCleanliness (float cleanliness) {
      CleanlinessBar.fillAmount = cleanliness;
      var isClean = cleanliness > 0.5f;
      CleanGymIcon.SetActive (isClean);
      DirtyGymIcon.SetActive (!isClean);
      CleanlinessText.color = isClean ? _theme.MainColor1 : _theme.NegativeColor;
      var text = Mathf.RoundToInt (cleanliness * 100).ToString ();
      CleanlinessText.text = text;
    }

    /// <summary>
    /// Shown only while a recharge is pending, as the controller decides from the timer.
    /// </summary>
    public void ShowTimerDescription (bool shouldShow) {
      TimerDescription.SetActive(shouldShow);
    }
  }
}
