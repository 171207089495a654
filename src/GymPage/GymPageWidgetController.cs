/*
 * Connects the gym profile window to game services. It fetches the window, profile, visitor, gym,
 * rush-hour and statistics services from the service locator, then feeds each one into the view
 * and adds every subscription to the view presenter. The window's open flag is shared reactive
 * state: the close button clears it, and later changes show or hide the window. Closing also
 * commits the gym name field. Name editing is a two-state toggle kept in a local flag and driven
 * by the edit button. Statistics rows are filled once, at construction, and only statistics that
 * have data take a row, in order.
 */
using System;
using System.Linq;
using MVC;
using UniRx;

namespace GymPage {
  public class GymPageWidgetController {

    public GymPageWidgetController (IGymPageWidgetViewPresenter viewPresenter) {

      var windowService = Singleton<ServiceLocator> .Instance .GetService<IWindowService> ();
      var gymProfile = Singleton<ServiceLocator> .Instance .GetService<IGymProfileService> ();
      var visitDirector = Singleton<ServiceLocator> .Instance .GetService<IVisitDirectorService> ();
      var gymService = Singleton<ServiceLocator> .Instance .GetService<IGymService> ();
      var rushHourService = Singleton<ServiceLocator> .Instance .GetService<RushHour.IRushHourService> ();
      var statistics = Singleton<ServiceLocator> .Instance .GetService<Statistics.IGymStatistics> ();

      // Captured by the lambdas below, this flag decides whether the edit button opens the name
      // input or commits it.
      bool isInEditMode = false;
      var isOpen = windowService.GetWindowStatus (WindowType.GymProfile);
      // Hides the input, leaves edit mode and stores the typed name in the profile; a name of 70
      // characters is cut to its first 64. The GymName subscription below then pushes the stored
      // name back into the label and the input.
      Action finishGymNameEditing = () => { 
        viewPresenter.SetGymNameEditinigVisible (false);
        isInEditMode = false;
        var text = viewPresenter.GetGymName();
        if (text.Length >= 64) {
          text = text.Substring (0, 64);
        }
        gymProfile.GymName.Value = text;
      };
      
      // The close button only clears the shared flag; the isOpen subscription does the hiding and
      // commits the name.
      viewPresenter.OnCloseButtonClicked ()
        .Subscribe(_ => {
          isOpen.Value = false;
        })
        .AddTo (viewPresenter);

      // Skip(1) drops the first value delivered at subscription, so only later changes open or
      // close the view. Every close commits the input's text, even when no edit was started.
      isOpen
        .Skip(1)
        .Subscribe(open => {
          viewPresenter.OpenClose(open);
          if (!open) {
            finishGymNameEditing ();
          }
        })
        .AddTo (viewPresenter);

      gymProfile.GymName
        .Subscribe (name => {
          viewPresenter.SetGymName (name);
        })
        .AddTo (viewPresenter);

      viewPresenter.OnGymNameEditButtonClicked ()
        .Subscribe(_ => {
          if (isInEditMode) {
            finishGymNameEditing ();
          } else {
            viewPresenter.SetGymNameEditinigVisible (true);
            isInEditMode = true;
          }
        })
        .AddTo (viewPresenter);

      visitDirector.MaxCustomers
        .Subscribe(maxCustomers => {
          viewPresenter.SetMaxCustomers(maxCustomers.ToString());
        })
        .AddTo (viewPresenter);

      // Sets the current count first, because ObserveCountChanged(false) reports only changes made
      // after subscribing.
      viewPresenter.SetRegulars (visitDirector.RegularCustomers.Count.ToString ());
      visitDirector.RegularCustomers
        .ObserveCountChanged(false)
        .Subscribe (regularsCount => {
          viewPresenter.SetRegulars(regularsCount.ToString());
        })
        .AddTo (viewPresenter);

      // Same pattern as the regulars count: set once now, then any change in the entity count
      // recounts all three categories.
      SetEntitiesCount (gymService, viewPresenter);
      gymService.AllEntities
        .ObserveCountChanged (false)
        .Subscribe (_ => {
          SetEntitiesCount (gymService, viewPresenter);
        })
        .AddTo (viewPresenter);

      // When the locator returns no rush-hour service, the rush-hour indicator is left as the view
      // already set it.
      if (rushHourService != null) {
        rushHourService.IsRushHour
          .Subscribe (isInRushHour => {
            viewPresenter.SetIsRushHourEnabled (isInRushHour);
          })
          .AddTo (viewPresenter);
      }

      // Advance statistics
      int advViewPresenterIdx = 0;
      // Each statistic that is shown takes the next row index, so rows stay contiguous; with no
      // staff entry, the income row goes to index 0.
      IAdvanceStatisticsViewPresenter advVP;
      var longestServingStaffMemberName = statistics .GetLongestHiredStaffMemberName ();
      if (!string.IsNullOrEmpty (longestServingStaffMemberName)) {
        var longestServingStaffMemberDaysHired = statistics.GetLongestHiredStaffMemberDaysHired ();
        advVP = viewPresenter.GetAdvStatsViewPresenterAt (advViewPresenterIdx++);
        advVP .SetText (string.Format ("Longest serving staff member: {0} {1} days", longestServingStaffMemberName, longestServingStaffMemberDaysHired));
      }

      long incomePreviousDay; long incomeDayBefore;
      statistics.Get2DaysIncomeHistory (out incomePreviousDay, out incomeDayBefore);
      // Growth is shown only when both days had positive income, which also keeps the divisor
      // above zero.
      if (incomePreviousDay > 0 && incomeDayBefore > 0) {
        // The previous day over the day before: 100 then 120 gives a ratio of 1.2, shown as 20%.
        var growthRatio = (float) incomePreviousDay / incomeDayBefore;
        // Falling income gives a negative figure: 120 then 100 gives 0.833, shown as -17%.
        var growthPercent = UnityEngine.Mathf.RoundToInt ((growthRatio - 1) * 100);
        advVP = viewPresenter.GetAdvStatsViewPresenterAt (advViewPresenterIdx++);
        advVP .SetText (string.Format ("Income growth over last 24 hours: {0}%", growthPercent));
      }

      var staminaTook = statistics.DaysTookToAscend ();
      // Values of -1 and below hide this row; zero days is still shown.
      if (staminaTook > -1) {
        advVP = viewPresenter.GetAdvStatsViewPresenterAt (advViewPresenterIdx++);
        advVP .SetText (string.Format ("Time to reach current stamina color: {0} days", staminaTook));
      }
    }

    /// <summary>
    /// Counts equipment, furniture and decorations by enumerating each collection in full with LINQ
    /// Count, then writes each count as text. It runs at construction and again on every change in
    /// the entity count.
    /// </summary>
    void SetEntitiesCount (IGymService gymService, IGymPageWidgetViewPresenter viewPresenter) {
      var equipmentViews = gymService.AllEquipmentViews.Count ();
      string equipmentCount = equipmentViews.ToString ();
      viewPresenter.SetEquipment (equipmentCount);

      var furnitureViews = gymService.AllFurnitureViews.Count ();
      string furnitureCount = furnitureViews.ToString ();
      viewPresenter.SetFurnitre (furnitureCount);

      var decorations = gymService.AllDecorations.Count ();
      string decorationCount = decorations.ToString ();
      viewPresenter.SetDecorations (decorationCount);
    }

  }
}
