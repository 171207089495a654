/*
 * Unity view for the staff totem: it fills in the position text, portrait, star count and
 * remaining time, and uses DOTween to slide three panels out from under the totem. Button clicks
 * are exposed as UniRx streams. Each group of three buttons is merged into one stream that is
 * tagged with the contract length or training style of the button pressed. Awake records the
 * closed X positions that every slide returns to, so it must run before any open/close call. One
 * tween is kept per panel and per confirm button, so a new move first finishes the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using EntitySelection;
using MVC;

namespace EntitySelection
{
    /// <summary>
    /// ViewPresenter is the concrete view of the EntityView.
    /// This should allow you to set graphically some options
    /// E.g. set proper sprite to Image or set special Color to given EntityView
    /// </summary>

    public class StaffViewPresenter : EntityViewPresenter, IStaffViewPresenter
    {
        [SerializeField]
        private GameObject Base;
        [SerializeField]
        private Text StaffPosition;
        [SerializeField]
        private Image Portrait;
        [SerializeField]
        private Transform StarsPanel;
        [SerializeField]
        private Text TimeLeft;

        [Header("ContractExtensions")]
        [SerializeField]
        private RectTransform UnderTotemContractExtensions;

        [SerializeField]
        private Button ContractExtensionPanelOpenButton;
        [SerializeField]
        private Text[] ContractExtensionsPrices;
        [SerializeField]
        private Button[] ContractExtensionsButtons;
        [SerializeField]
        private Button[] ContractExtensionsConfirmButtons;

        [Header("TrainingStyle")]
        [SerializeField]
        private GameObject[] TrainingStyleCheckMarks;

        [SerializeField]
        private RectTransform UnderTotemTraingStyle;
        [SerializeField]
        private Button TraingStyleOpenButton;
        [SerializeField]
        private Button[] TraingStyleButtons;

        [Header("Assignment")]
        [SerializeField]
        private Button AssignmentOpenButton;
        [SerializeField]
        private RectTransform AssignmentUnderTotem;
        [SerializeField]
        private Transform AssignmentContent;
        [SerializeField]
        private GameObject RegularCustomerButtonView;

        private ThemeSettings _theme;
        private IUnityService _unityService;

        /// <summary>
        /// The latest slide tween for each under-totem panel, added on first use by OpenCloseTotem.
        /// </summary>
        private Dictionary<RectTransform, Tween> _underTotemAnims;
        /// <summary>
        /// The latest slide tween for each confirm button, indexed by the contract length's integer
        /// value.
        /// </summary>
        private Tween[] _confirmButtonAnim;

        /// <summary>
        /// One closed X is shared by all three under-totem panels and is read from the
        /// contract-extension panel, so the other panels are expected to rest at the same X.
        /// </summary>
        private float _underTotemClosedX;
        /// <summary>
        /// Read from the first confirm button and used for all three.
        /// </summary>
        private float _confirmButtonClosedX;

        private void Awake()
        {
            _theme = ServiceLocator.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
            _confirmButtonAnim = new Tween[3];
            _underTotemClosedX = UnderTotemContractExtensions.anchoredPosition.x;
            _confirmButtonClosedX = ContractExtensionsConfirmButtons[0].GetComponent <RectTransform>().anchoredPosition.x;
            _underTotemAnims = new Dictionary<RectTransform, Tween>();
            _unityService = ServiceLocator.Instance.GetService<IUnityService>();
        }
        
        public void ShowTotem()
        {
            Base.SetActive(true);
        }

        public void SetStaffPosition(string text)
        {
            StaffPosition.text = text;
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }

        public void SetStars(int stars)
        {
            for (int i = 0; i < StarsPanel.childCount; i++)
            {
                // Shows the first stars children and hides the rest: with 5 children and stars 3,
                // children 0 to 2 are active. A value of zero or less hides them all.
                StarsPanel.GetChild(i).gameObject.SetActive(i < stars);
            }
        }

        public void SetTimeLeft(string text)
        {
            TimeLeft.text = text;
        }
        
        public void OpenCloseContractExtensionPanel(bool open)
        {
            OpenCloseTotem(UnderTotemContractExtensions, open);
        }

        public void SetExtensionButtonsToActiveColor(bool enabled)
        {
            for (int i = 0; i < ContractExtensionsButtons.Length; i++)
            {
                var colors = ContractExtensionsButtons[i].colors;
                // Only the normal colour changes, and the rest of the button's colour block is
                // written back as it was.
                colors.normalColor = enabled ? _theme.MainColor2 : _theme.InactiveColorBrighter;
                ContractExtensionsButtons[i].colors = colors;
            }
        }

        public IObservable<ContractLength> OnContractExtensionButtonClicked()
        {
            IObservable<ContractLength>[] observables = new IObservable<ContractLength>[3];

            for (int i = 0; i < 3; i++)
            {
                // Declaring a fresh local in each iteration gives each lambda its own length;
                // capturing i directly would give every lambda i's final value of 3.
                ContractLength contractLength = (ContractLength) i;
                observables[i] = ContractExtensionsButtons[i].OnClickAsObservable().Select(_ => contractLength);
            }

            // Produces one stream that emits the length of whichever of the three buttons was
            // clicked.
            return Observable.Merge(observables);
        }

        public IObservable<Unit> OnContractExtensionOpenButtonClicked()
        {
            return ContractExtensionPanelOpenButton.OnClickAsObservable();
        }

        public void OpenCloseContractConfirmButton(ContractLength contractLength, bool open)
        {
            int index = (int)contractLength;

            if (_confirmButtonAnim[index] != null && _confirmButtonAnim[index].IsPlaying())
            {
                // A running tween is completed before it is replaced, so the button jumps to its
                // earlier target instead of two tweens fighting over the position.
                _confirmButtonAnim[index].Kill(true);
            }

            float posX = _confirmButtonClosedX;

            if (open)
            {
                // The open position is 85 units right of the closed one.
                posX += 85;
            }
            // With SetSpeedBased, the 300 is a speed in units per second rather than a duration,
            // and the true argument snaps the position to whole values.
            _confirmButtonAnim[index] = ContractExtensionsConfirmButtons[index].GetComponent<RectTransform>().DOAnchorPosX(posX, 300, true).SetSpeedBased(true);
        }

        public IObservable<ContractLength> OnContractExtended()
        {
            IObservable<ContractLength>[] observables = new IObservable<ContractLength>[3];

            for (int i = 0; i < 3; i++)
            {
                ContractLength contractLength = (ContractLength)i;
                // Confirm clicks are tagged with their contract length in the same way as the
                // extension buttons.
                observables[i] = ContractExtensionsConfirmButtons[i].OnClickAsObservable().Select(_ => contractLength);
            }

            return Observable.Merge(observables);
        }

        public void SetExtensionPrice(ContractLength contractLength, string price, bool isRed)
        {
            int index = (int) contractLength;

            var text = ContractExtensionsPrices[index];
            text.text = price;
            // The colour is reset first, so a price that was red turns back to normal once it
            // becomes affordable.
            text.color = _theme.MainColor1;

            if (isRed)
            {
                text.color = _theme.NegativeColor;
            }
        }

        public void ShowPersonalTrainerInfo(bool show)
        {
            TraingStyleOpenButton.gameObject.SetActive(show);
            AssignmentOpenButton.gameObject.SetActive(show);
        }

        public void OpenCloseTrainingStyle(bool open)
        {
            OpenCloseTotem(UnderTotemTraingStyle, open);
        }

        public IObservable<Unit> OnTrainingStyleOpenButtonClicked()
        {
            return TraingStyleOpenButton.OnClickAsObservable();
        }

        public void SetTrainingStyle(TrainingStyle style)
        {
            for (int i = 0; i < 3; i++)
            {
                // Only the check mark whose index equals the style's integer value is shown; three
                // styles are assumed.
                TrainingStyleCheckMarks[i].SetActive(i == (int)style);
            }
        }

        public IObservable<TrainingStyle> OnTrainingStyleSelected()
        {
            IObservable<TrainingStyle>[] observables = new IObservable<TrainingStyle>[3];

            for (int i = 0; i < 3; i++)
            {
                TrainingStyle index = (TrainingStyle)i;
                observables[i] = TraingStyleButtons[i].OnClickAsObservable().Select(_ => index);
            }

            return Observable.Merge(observables);
        }

        public void OpenCloseAssignment(bool open)
        {
            OpenCloseTotem(AssignmentUnderTotem, open);
        }

        public IObservable<Unit> OnAssignmentOpenButtonClicked()
        {
            return AssignmentOpenButton.OnClickAsObservable();
        }

        public void ClearRegularButtonViewPresenters()
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount does not change
            // during the loop and every index stays valid.
            for (int i = AssignmentContent.childCount - 1; i >= 0; i--)
            {
                Destroy(AssignmentContent.GetChild(i).gameObject);
            }
        }

        public IRegularButtonViewPresenter InstantiateRegularButtonViewPresenter()
        {
            // Instantiates the regular customer button prefab as a child of the assignment
            // content.
            return _unityService.InstantiateView<IRegularButtonViewPresenter>(RegularCustomerButtonView, AssignmentContent);
        }

        private void OpenCloseTotem(RectTransform totem, bool open)
        {
            Tween anim = null;

            // Looks up this panel's previous tween, if there is one, so it can be completed before
            // the new slide starts.
            if (_underTotemAnims.ContainsKey(totem))
            {
                anim = _underTotemAnims[totem];
            }

            if (anim != null && anim.IsPlaying())
            {
                anim.Kill(true);
            }

            float posX = _underTotemClosedX;

            if (open)
            {
                // The open position is 110 units right of the shared closed X.
                posX += 110;
            }

            anim = totem.DOAnchorPosX(posX, 300, true).SetSpeedBased(true);

            // Keeps the new tween so the next call for this panel can complete it.
            if (!_underTotemAnims.ContainsKey(totem))
            {
                _underTotemAnims.Add(totem, anim);
            }
            else
            {
                _underTotemAnims[totem] = anim;
            }
        }
    }
}
