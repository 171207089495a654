/*
 * Acts as the Unity view for the gym profile window. It holds the scene references and turns the
 * controller's calls into label, icon and color changes. Showing and hiding go through the Base
 * object, and name editing swaps the name label for an input field. Extra statistics rows sit
 * under a container and are reused by index; new rows are made from a prefab when needed.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GymPage {
  public class GymPageWidgetViewPresenter : BaseWindowViewPresenter, IGymPageWidgetViewPresenter {
    [SerializeField] GameObject Base;
    [SerializeField] Text GymNameLabel;
    [SerializeField] InputField GymNameInputField;
    [SerializeField] GameObject EditIcon;
    [SerializeField] GameObject CheckIcon;
    [SerializeField] Button OnEditGymButton;
    [SerializeField] Image ConsumableImage;
    [SerializeField] Text ConsumableDescription;
    [SerializeField] Text MaxCustomersText;
    [SerializeField] Text RegularsText;
    [SerializeField] Text MedalsText;
    [SerializeField] Text EquipmentText;
    [SerializeField] Text FurnitureText;
    [SerializeField] Text DecorationsText;
    [SerializeField] GameObject RushHourIcon;
    [SerializeField] Transform AdvanceStatisticsContainer;

    [Header ("Settings")]
    [SerializeField] Color RedColor;

    [Header ("Prefabs")]
    [SerializeField] GameObject AdvanceStatisticsPrefab;

    public void OpenClose(bool open) {
      Base.SetActive(open);
    }

    /// <summary>
    /// Writes the name to both the label and the input, so the input opens with the stored name
    /// when editing starts.
    /// </summary>
    public void SetGymName (string name) {
      GymNameLabel.text = name;
      GymNameInputField.text = name;
    }

    public IObservable<Unit> OnGymNameEditButtonClicked () {
      return OnEditGymButton.OnClickAsObservable ();
    }

    /// <summary>
    /// Swaps the input for the label and the check icon for the edit icon. It then selects the
    /// input and sends it a pointer click to focus it for typing; this happens on hide as well as
    /// on show.
    /// </summary>
    public void SetGymNameEditinigVisible (bool visible) {
      GymNameInputField.gameObject.SetActive (visible);
      GymNameLabel.gameObject.SetActive (!visible);

      CheckIcon.gameObject.SetActive (visible);
      EditIcon.gameObject.SetActive (!visible);

      EventSystem.current.SetSelectedGameObject (GymNameInputField.gameObject, null);
      GymNameInputField.OnPointerClick (new PointerEventData (EventSystem.current));
    }

    public string GetGymName () {
      return GymNameInputField.text;
    }

    public void SetConsumableDescription (string description) {
      ConsumableDescription.text = description;
    }

    public void SetConsumableIcon (Sprite icon) {
      ConsumableImage.sprite = icon;
    }

    public void SetMaxCustomers (string text) {
      MaxCustomersText.text = text;
    }

    public void SetRegulars (string text) {
      RegularsText.text = text;
    }

    public void SetMedals (string text) {
      MedalsText.text = text;
    }

    public void SetEquipment (string text) {
      EquipmentText.text = text;
    }

    public void SetFurnitre (string text) {
      FurnitureText.text = text;
    }

    public void SetDecorations (string text) {
      DecorationsText.text = text;
    }

    /// <summary>
    /// Loads the theme settings from the settings service on each call. During rush hour the
    /// max-customers text uses the configured red; otherwise it uses the theme's main color.
    /// </summary>
    public void SetIsRushHourEnabled (bool rushHour) {
      var theme = Singleton<ServiceLocator> .Instance .GetService<ISettingsService> () .Load<ThemeSettings> ();
      RushHourIcon.SetActive (rushHour);
      MaxCustomersText.color = rushHour ? RedColor : theme.MainColor1;
    }

    /// <summary>
    /// Reuses the container's child at index when one exists; otherwise it instantiates the prefab
    /// as the last child. The returned row therefore matches the index only when indices are
    /// requested in order (0, 1, 2), as the controller does.
    /// </summary>
    public IAdvanceStatisticsViewPresenter GetAdvStatsViewPresenterAt (int index) {
      if (AdvanceStatisticsContainer.childCount > index) {
        var child = AdvanceStatisticsContainer.GetChild (index);
        return child.GetComponent<IAdvanceStatisticsViewPresenter> ();
      } else {
        var go = Instantiate(AdvanceStatisticsPrefab, AdvanceStatisticsContainer);
        return go.GetComponent<IAdvanceStatisticsViewPresenter> ();
      }
    }
  }
}
