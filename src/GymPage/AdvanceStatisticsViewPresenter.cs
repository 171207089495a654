/*
 * Holds one row of the gym page's extra statistics: a view with a single text label that the gym
 * page controller fills.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace GymPage {
  public class AdvanceStatisticsViewPresenter : BaseViewPresenter, IAdvanceStatisticsViewPresenter {

    [SerializeField] Text Text;

    public void SetText (string text) {
      Text.text = text;
    }

  }
}
