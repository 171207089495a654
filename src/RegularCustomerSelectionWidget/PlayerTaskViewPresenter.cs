/*
 * One task row in the info panel, with an optional stat icon, task type and stamina text, a
 * checkmark, and an arrow that can be nudged back and forth. Awake caches IconSettings, so SetIcon
 * relies on Awake having run.
 */
using DG.Tweening;
using MVC;
using UnityEngine;
using UnityEngine.UI;


namespace RegularCustomerSelectionWidget
{
    public class PlayerTaskViewPresenter :
        BaseViewPresenter
    {
        [SerializeField] private Image Icon;
        [SerializeField] private Text TaskType;
        [SerializeField] private Text StaminaUse;
        [SerializeField] private GameObject Checkmark;
        [SerializeField] private GameObject ArrowMark;

        private IconSettings _iconSettings;

        private void Awake()
        {
            _iconSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<IconSettings>();
        }

        /// <summary>
        /// A null stat hides the icon. Strength and Speed map to their own icons, and any other
        /// stat value gets the beauty icon.
        /// </summary>
        public void SetIcon(StatName? stat)
        {
            Icon.gameObject.SetActive(stat.HasValue);

            if (stat.HasValue)
            {
                if (stat.Value == StatName.Strength)
                {
                    Icon.sprite = _iconSettings.GetIcon(IconType.Strength);
                }
                else if (stat.Value == StatName.Speed)
                {
                    Icon.sprite = _iconSettings.GetIcon(IconType.Speed);
                }
                else
                {
                    Icon.sprite = _iconSettings.GetIcon(IconType.Beauty);
                }
            }
        }

        public void SetTaskType(string text)
        {
            TaskType.text = text;
        }

        public void SetStaminaText(string text)
        {
            StaminaUse.text = text;
        }

        public void SetCheckmarkVisible(bool visible)
        {
            Checkmark.SetActive(visible);
        }

        public void SetArrowMarkVisible(bool visible)
        {
            ArrowMark.SetActive(visible);
        }

        /// <summary>
        /// Each loop moves the arrow 35 units left and then 35 units right, 0.5 seconds each,
        /// relative to its current position. Three loops therefore take 3 seconds and end where
        /// they started.
        /// </summary>
        public void AnimateArrowMark()
        {
            RectTransform imageRect = ArrowMark.GetComponent<RectTransform>();
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(imageRect.DOAnchorPosX(-35, 0.5f, false).SetRelative());
            mySequence.Append(imageRect.DOAnchorPosX(35, 0.5f, false).SetRelative());
            mySequence.SetLoops(3);
            mySequence.Play();
        }
    }
}
