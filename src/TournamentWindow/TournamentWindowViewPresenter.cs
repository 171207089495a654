/*
 * Implements the tournament window's view. It toggles the window root, hands out regular-customer
 * and competition entries by index, exposes the join/play and buy-attempt buttons as observables,
 * and shows the attempt price. Entries are pooled as children of two content transforms. An index
 * past the child count instantiates a new prefab, and otherwise the existing child is reactivated.
 * The Disable methods hide every child without destroying it, so later lookups can reuse them. The
 * unity service is fetched in Awake, so any lookup that has to instantiate depends on Awake having
 * run.
 */
namespace TournamentWindow
{
    using System;
    using MVC;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class TournamentWindowViewPresenter : BaseWindowViewPresenter, ITournamentWindowViewPresenter
    {
        #region SerializedFields
        [SerializeField] private GameObject Base;
        [SerializeField] private Transform RegularCustomersContent;
        [SerializeField] private RectTransform CompetitionsContent;
        [SerializeField] private Image SelectedCustomerPortrait;
        [SerializeField] private Text SelectedCustomerPlayAttempts;
        [SerializeField] private Button SelectedCustomerButton;
        [SerializeField] private Button BuyAttemptsButton;
        [SerializeField] private Text BuyAttemptsButtonPrice;
        [SerializeField] private GameObject BuyAttemptSoftCurrencyIcon;
        [SerializeField] private GameObject BuyAttemptHardCurrencyIcon;

        [Header("Prefabs")]
        [SerializeField] private GameObject RegularCustomerView;
        [SerializeField] private GameObject CompetitionView;
        #endregion
        
        private IUnityService _unityService;

        public void OpenClose(bool open)
        {
            Base.SetActive(open);
        }
        public void DisableAllRegularCustomerViews()
        {
            // Children are only hidden, never destroyed, so GetRegularCustomerViewAt can reuse
            // them by position.
            for (int i = 0; i < RegularCustomersContent.childCount; i++)
            {
                var viewPresenter = RegularCustomersContent.GetChild(i).GetComponent<RegularCustomerViewPresenter>();
                viewPresenter.gameObject.SetActive(false);
            }
        }
        public IRegularCustomerViewPresenter GetRegularCustomerViewAt(int index)
        {
            IRegularCustomerViewPresenter regularCustomerViewPresenter;
            // A new entry is always appended at the end, so its position matches index only when
            // index equals the child count; for example, with 2 children, asking for 2 creates
            // child 2.
            if (RegularCustomersContent.childCount <= index)
            {
                regularCustomerViewPresenter = _unityService.InstantiateView<IRegularCustomerViewPresenter>(RegularCustomerView, RegularCustomersContent);
            }
            else
            {
                Transform childAt = RegularCustomersContent.GetChild(index);
                // Reactivation undoes DisableAllRegularCustomerViews for the entry being reused.
                childAt.gameObject.SetActive(true);
                regularCustomerViewPresenter = childAt.GetComponent<IRegularCustomerViewPresenter>();
            }
            return regularCustomerViewPresenter;
        }
        public void DisableAllCompetitionsViews()
        {
            // As with regular customers, competition views stay as hidden children for reuse by
            // index.
            for (int i = 0; i < CompetitionsContent.childCount; i++)
            {
                var viewPresenter = CompetitionsContent.GetChild(i).GetComponent<CompetitionViewPresenter>();
                viewPresenter.gameObject.SetActive(false);
            }
        }
        public ICompetitionViewPresenter GetCompetitionViewAt(int index)
        {
            ICompetitionViewPresenter competitionViewPresenter;
            // The same append rule applies here: a fresh view goes to the end of
            // CompetitionsContent.
            if (CompetitionsContent.childCount <= index)
            {
                competitionViewPresenter = _unityService.InstantiateView<ICompetitionViewPresenter>(CompetitionView, CompetitionsContent);
            }
            else
            {
                Transform childAt = CompetitionsContent.GetChild(index);
                // A view hidden by DisableAllCompetitionsViews becomes visible again when it is
                // requested.
                childAt.gameObject.SetActive(true);
                competitionViewPresenter = childAt.GetComponent<ICompetitionViewPresenter>();
            }
            return competitionViewPresenter;
        }
        public void CompetitionsScrollToIndex(int index)
        {
            ScrollHelper.VerticalScrollToIndex(CompetitionsContent, index, 400f, null);
        }

        public void SetSelectedRegularPortrait(Sprite portrait)
        {
            SelectedCustomerPortrait.sprite = portrait;
        }
        public void SetSelectedRegularPlayAttempts(string text)
        {
            SelectedCustomerPlayAttempts.text = text;
        }
        public void SetJoinPlayButtonInteractable(bool interactable)
        {
            SelectedCustomerButton.interactable = interactable;
        }
        public void SetSelectedRegularButtonText(string text)
        {
            // The label written is the first Text component found under the button.
            SelectedCustomerButton.GetComponentInChildren<Text>().text = text;
        }

        public IObservable<Unit> OnJoinPlayButtonClicked()
        {
            // Join and play share this button; the controller decides which action a click means.
            return SelectedCustomerButton.OnClickAsObservable();
        }

        public IObservable<Unit> OnBuyAttemptsButtonClicked()
        {
            return BuyAttemptsButton.OnClickAsObservable();
        }

        public void SetBuyAttemptsButtonActive(bool active)
        {
            BuyAttemptsButton.gameObject.SetActive(active);
        }

        public void SetAttemptPrice(string price, bool isHardCurrency)
        {
            // Exactly one currency icon is shown: gems when isHardCurrency is true, coins
            // otherwise.
            BuyAttemptSoftCurrencyIcon.SetActive(!isHardCurrency);
            BuyAttemptHardCurrencyIcon.SetActive(isHardCurrency);
            BuyAttemptsButtonPrice.text = price;
        }

        private void Awake()
        {
            // Entry lookups that need to instantiate a prefab use this service, so they require
            // Awake to have run.
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }
    }
}
