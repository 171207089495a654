/*
 * One tab of a section bar. It exposes its button clicks, and on focus or unfocus it disables the
 * button while focused and shows or hides its content. It also swaps the background sprite and the
 * icon and title colours taken from the theme settings, which are loaded on first use.
 */
using MVC;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Sections
{
    public class SectionViewPresenter : BaseViewPresenter, ISectionViewPresenter
    {
        [SerializeField]
        private GameObject SectionBase;

        [SerializeField]
        private Text SectionTitle;

        [SerializeField]
        private Image SectionIcon;

        [SerializeField]
        private Sprite ActiveButtonImg;

        [SerializeField]
        private Sprite InactiveButtonImg;

        [SerializeField]
        private Image SectionBackground;

        [SerializeField]
        private Button SectionButton;

        private ThemeSettings _theme;

        public IObservable<Unit> OnSectionButtonClicked()
        {
            return SectionButton.OnClickAsObservable();
        }

        public void FocusSection(bool shouldActivate)
        {
            // A focused tab's button is made non-interactable, so clicking it again does nothing.
            SectionButton.interactable = !shouldActivate;
            // The content object is optional; Unity's implicit bool check skips it when it is
            // unassigned or destroyed.
            if (SectionBase)
            {
                SectionBase.SetActive(shouldActivate);
            }

            // Visuals are skipped while this object is inactive, so such a tab keeps its old
            // sprite and colours until FocusSection runs again while it is active.
            if (!gameObject.activeSelf)
            {
                return;
            }

            SectionBackground.sprite = shouldActivate
                ? ActiveButtonImg
                : InactiveButtonImg;
            // The icon and the title always get the same colour.
            SectionIcon.color = SectionTitle.color = shouldActivate ? Theme.MainColor2 : Theme.InactiveColor;
        }

        private ThemeSettings Theme
        {
            get
            {
                // The theme is loaded only once and cached for later calls.
                if (_theme == null)
                {
                    _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
                }

                return _theme;
            }
        }
    }
}
