/*
 * Unity view for a two-sided staff card. It exposes its buttons as observables, shows the text,
 * stars, colours and cost labels the controller sends, and runs a flip animation frame by frame in
 * Update. A flip spreads over HeadhunterSettings.ItemFlipAnimationTime: in the first half the
 * visible face turns from 0 to -90 degrees, in the second half it is hidden while the other face
 * turns from -270 to -360, and at the end both faces are snapped to their final pose and the click
 * blocker is removed. Theme and headhunter settings are loaded through the service locator on
 * first use and cached.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ScrollViewVirtualization;
using System.Collections.Generic;
using MVC;

namespace HeadhunterWidget
{
    public class StaffItemViewPresenter : BaseViewPresenter, IStaffItemViewPresenter, IScrollItemViewPresenter
    {
        public IObservable<Unit> HireButtonClicked => HireButton.OnClickAsObservable();
        /// <summary>
        /// ContractButtons is read by position 0, 1 and 2 for one, two and three days, so the list
        /// needs at least three buttons.
        /// </summary>
        public IObservable<Unit> DayButtonClicked => ContractButtons[0].OnClickAsObservable();
        public IObservable<Unit> TwoDaysButtonClicked => ContractButtons[1].OnClickAsObservable();
        public IObservable<Unit> ThreeDaysButtonClicked => ContractButtons[2].OnClickAsObservable();
        public IObservable<Unit> RejectButtonClicked => RejectButton.OnClickAsObservable();
        public IObservable<Unit> LocateButtonClicked => LocateButton.OnClickAsObservable();
        public IObservable<Unit> HeadhuntButtonClicked => HeadhuntButton.OnClickAsObservable();

        [SerializeField] private Canvas Canvas;
        [SerializeField] private GameObject BasePanel;
        [SerializeField] private RectTransform Front;
        [SerializeField] private RectTransform Back;
        [SerializeField] private GameObject CardClickBlocker;
        [SerializeField] private List<GameObject> Stars;
        [SerializeField] private Image Background;
        [SerializeField] private Image Icon;
        [SerializeField] private Text JobTitle;
        [SerializeField] private Text JobTitleBackside;
        [SerializeField] private Text RemainingContractTime;
        [SerializeField] private Text DisplayName;
        [SerializeField] private Text Description;
        [SerializeField] private Button HireButton;
        [SerializeField] private Button RejectButton;
        [SerializeField] private Button LocateButton;
        [SerializeField] private GameObject LocateButtonVisual;
        [SerializeField] private Button HeadhuntButton;
        [SerializeField] private Text HeadhuntCost;
        [SerializeField] private Text HireButtonText;

        [Header("HireOptions")]
        [SerializeField] private GameObject HireOptions;
        [SerializeField] private List<Button> ContractButtons;
        /// <summary>
        /// Both lists come in pairs per contract: even entries are the coin payment and odd entries
        /// the free-contract payment. SetContractCosts writes the even texts and SetFreeContracts
        /// the odd ones.
        /// </summary>
        [Tooltip("Coins Payment, followed by Contract Payment for each contract")]
        [SerializeField] private List<Text> ContractCostTexts;
        [Tooltip("Coins Payment, followed by Contract Payment for each contract")]
        [SerializeField] private List<GameObject> PaymentMethods;

        private ThemeSettings _theme;
        private HeadhunterSettings _headhunterSettings;
        /// <summary>
        /// Flip.None means no animation is running and Update returns at once.
        /// </summary>
        private Flip _animateFlip;
        /// <summary>
        /// Seconds elapsed in the current flip; zeroed by InitItem and when a flip completes.
        /// </summary>
        private float _timer;

        private ThemeSettings Theme
        {
            get
            {
                if (_theme == null)
                {
                    var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
                    _theme = settingsService.Load<ThemeSettings>();
                }
                return _theme;
            }
        }
        private HeadhunterSettings HeadhunterSettings
        {
            get
            {
                if (_headhunterSettings == null)
                {
                    var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
                    _headhunterSettings = settingsService.Load<HeadhunterSettings>();
                }
                return _headhunterSettings;
            }
        }

        private void Update()
        {
            if (_animateFlip == Flip.None)
            {
                return;
            }

            _timer += Time.deltaTime;
            // Fraction of the flip done; with an animation time of 0.4 s and 0.1 s elapsed it is
            // 0.25.
            var flipCompletion = _timer / HeadhunterSettings.ItemFlipAnimationTime;
            if (flipCompletion >= 1f)
            {
                OnFlipComplete();
            }
            else
            {
                var startRotationValue = new Vector3(0, 0, 0);
                var endRotationValue = new Vector3(0, -90, 0);
                // Vector3.Lerp clamps its factor to 0..1. At completion 0.25 the first-half angle
                // is -45; at 0.75 the second-half factor is 0.5, giving -315. Only the value for
                // the current half is used.
                var rotationValue = Vector3.Lerp(startRotationValue, endRotationValue, flipCompletion * 2);
                var rotationValueBack = Vector3.Lerp(new Vector3(0, -270, 0), new Vector3(0, -360, 0), (flipCompletion - 0.5f) * 2);
                if (_animateFlip == Flip.ToFront)
                {
                    if (flipCompletion < 0.5f)
                    {
                        Back.localEulerAngles = rotationValue;
                    }
                    else
                    {
                        // The old face is hidden once it has turned edge-on at -90, and the other
                        // face turns from -270 until it faces front at -360.
                        Back.gameObject.SetActive(false);
                        Front.localEulerAngles = rotationValueBack;
                    }
                }
                else
                {
                    if (flipCompletion < 0.5f)
                    {
                        Front.localEulerAngles = rotationValue;
                    }
                    else
                    {
                        Front.gameObject.SetActive(false);
                        Back.localEulerAngles = rotationValueBack;
                    }
                }
            }
        }

        public void Activate(bool activate)
        {
            BasePanel.SetActive(activate);
        }
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void InitItem(
            string name,
            string jobTitle,
            int stars,
            string description,
            string hireButtonText,
            bool SetAsHired,
            bool isFront = true)
        {
            gameObject.SetActive(true);
            // Zeroes the flip timer for the reused card.
            _timer = 0;

            UpdateNameStarsDescription(name, stars, description);
            JobTitle.text = JobTitleBackside.text = jobTitle;
            HireButtonText.text = hireButtonText;
            // The background colour marks hired cards with the theme's main colour and unhired
            // ones with the inactive colour.
            Background.color = SetAsHired ? Theme.MainColor1 : Theme.InactiveColor;
            RemainingContractTime.gameObject.SetActive(SetAsHired);

            if (SetAsHired)
            {
                // A hired card moves to the first sibling position and always shows its front,
                // whatever isFront says.
                transform.SetAsFirstSibling();
                SetCardToFrontVisible();

                LocateButton.interactable = true;
                LocateButtonVisual.SetActive(true);

                RejectButton.gameObject.SetActive(false);
            }
            else
            {
                LocateButton.interactable = false;
                LocateButtonVisual.SetActive(false);

                RejectButton.gameObject.SetActive(true);
                // isFront only matters for unhired cards.
                if (isFront)
                {
                    SetCardToFrontVisible();
                }
                else
                {
                    SetCardToBackVisible();
                }
            }

            HireButton.interactable = true;
            // The options panel is closed whenever an item is initialized.
            HireOptions.gameObject.SetActive(false);
        }

        public void UpdateNameStarsDescription(string name, int stars, string description)
        {
            DisplayName.text = name;
            for (int i = 0; i < Stars.Count; i++)
            {
                // The first stars entries are switched on; with stars 2 and five star objects,
                // entries 0 and 1 show.
                Stars[i].SetActive(i < stars);
            }
            Description.text = description;
        }

        public void SetPortrait(Sprite portrait)
        {
            Icon.sprite = portrait;
        }

        public void SetToHired()
        {
            // Switches the card to the hired look without a full InitItem: it closes the options
            // panel, re-enables the hire button now labelled DISMISS, and enables the locate
            // button.
            var settingsService = Singleton<ServiceLocator>.Instance.GetService<SettingsService>();
            var theme = settingsService.Load<ThemeSettings>();
            HireButtonText.text = "DISMISS";
            Background.color = theme.MainColor1;
            RemainingContractTime.gameObject.SetActive(true);
            OpenOptions(false);
            HireButton.interactable = true;
            LocateButton.interactable = true;
            LocateButtonVisual.SetActive(true);
            RejectButton.gameObject.SetActive(false);
        }

        public void OpenOptions(bool shouldOpen)
        {
            // Without a Canvas the method returns before the HireOptions panel is toggled as well.
            if (Canvas == null)
            {
                return;
            }
            
            if (shouldOpen)
            {
                // While open, the card's canvas sorts on its own at order 2; closing turns
                // override sorting off so it takes its parent's sorting again.
                Canvas.overrideSorting = true;
                Canvas.sortingOrder = 2;
            }
            else
            {
                Canvas.overrideSorting = false;
            }
            HireOptions.gameObject.SetActive(shouldOpen);
        }

        public void EnableHireButton(bool shouldEnable)
        {
            HireButton.interactable = shouldEnable;
        }

        public void SetContractCosts(int[] contractCosts, bool[] enoughCoins)
        {
            // The step of 2 maps text index to contract as i / 2: texts 0, 2 and 4 use costs 0, 1
            // and 2, so both arrays need at least ContractCostTexts.Count / 2 entries.
            for (int i = 0; i < ContractCostTexts.Count; i += 2)
            {
                ContractCostTexts[i].text = CurrencyFormatter.CurrencyToString(contractCosts[i / 2]);
                ContractCostTexts[i].color = enoughCoins[i / 2] ? Theme.MainColor1 : Theme.NegativeColor;
            }
        }

        public void SetFreeContracts(int[] freeContractsCount)
        {
            // With at least one free contract, the free-contract object (odd entry) shows and the
            // coin object (even entry) hides; the count text reads, for example, "x2".
            for (int i = 0; i < PaymentMethods.Count; i += 2)
            {
                var hasFree = freeContractsCount[i / 2] > 0;
                PaymentMethods[i].SetActive(!hasFree);
                PaymentMethods[i + 1].SetActive(hasFree);
                ContractCostTexts[i + 1].text = $"x{freeContractsCount[i / 2]}";
            }
        }

        public void SetRemainingTime(float timeLeft)
        {
            // The label is hidden when no time is left (zero or less), though its text is still
            // updated.
            RemainingContractTime.gameObject.SetActive(timeLeft > 0);
            RemainingContractTime.text = TimeUtil.UsageTimeToString(timeLeft);
        }

        public void SetHeadhuntCost(string cost, bool enoughCoins)
        {
            HeadhuntCost.text = cost;
            HeadhuntCost.color = enoughCoins ? Theme.MainColor1 : Theme.NegativeColor;
        }

        public void AnimateFlip(bool toFront)
        {
            // Both faces are enabled so either can animate, and the click blocker stops input on
            // the card until the flip completes.
            _animateFlip = toFront ? Flip.ToFront : Flip.ToBack;
            Back.gameObject.SetActive(true);
            Front.gameObject.SetActive(true);
            CardClickBlocker.SetActive(true);
        }

        public void SetSiblingIndex(int index)
        {
            transform.SetSiblingIndex(index);
        }

        public void SetCardToFrontVisible()
        {
            Back.gameObject.SetActive(false);
            Front.gameObject.SetActive(true);
            // Back is parked at -270 so the next flip to the back can turn it from -270 to -360.
            Back.localEulerAngles = new Vector3(0, -270, 0);
            Front.localEulerAngles = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Snaps to the exact final angles instead of keeping the last interpolated frame.
        /// </summary>
        private void OnFlipComplete()
        {
            if (_animateFlip == Flip.ToFront)
            {
                SetCardToFrontVisible();
            }
            else
            {
                SetCardToBackVisible();
            }

            ResetAnimationProgress();
        }

        private void SetCardToBackVisible()
        {
            Back.gameObject.SetActive(true);
            Front.gameObject.SetActive(false);
            Back.localEulerAngles = new Vector3(0, 0, 0);
            Front.localEulerAngles = new Vector3(0, -270, 0);
        }

        private void ResetAnimationProgress()
        {
            // Ends the flip: input is allowed again, Update goes idle and the timer restarts from
            // 0.
            CardClickBlocker.SetActive(false);
            _animateFlip = Flip.None;
            _timer = 0;
        }
    }
}
