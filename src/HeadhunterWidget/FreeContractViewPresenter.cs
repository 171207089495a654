/*
 * Shows the daily, weekly and monthly free-contract counts as labels with an "x" before the
 * number. A contract object is hidden when its count is zero or below.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace HeadhunterWidget {
  
  public class FreeContractViewPresenter : BaseViewPresenter, IFreeContractViewPresenter {

    [SerializeField] GameObject DailyContract;
    [SerializeField] GameObject WeeklyContract;
    [SerializeField] GameObject MonthlyContract;
    
    [SerializeField] Text DailyContractNumbText;
    [SerializeField] Text WeeklyContractNumbText;
    [SerializeField] Text MonthlyContractNumbText;

    public void UpdateAwardedContracts(int day, int week, int month) {
      SetContractStats(DailyContract, DailyContractNumbText, day);
      SetContractStats(WeeklyContract, WeeklyContractNumbText, week);
      SetContractStats(MonthlyContract, MonthlyContractNumbText, month);
    }

    /// <summary>
    /// The label is written even when the object is hidden: 3 shows "x3", and 0 hides the object
    /// but still sets "x0".
    /// </summary>
    void SetContractStats(GameObject contract, Text numbText, int numbValue) {
      contract.SetActive(numbValue > 0);
      numbText.text = string.Format("x{0}", numbValue);
    }
  }
}
