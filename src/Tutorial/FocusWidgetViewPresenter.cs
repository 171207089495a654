/*
 * Unity view for the tutorial focus widget: it toggles and positions the description text, the
 * arrow, the storyteller box and the no-story Next button, and it runs two DOTween animations. One
 * animation loops a drag hint. The other keeps a Next button disabled for a configured delay. Both
 * run on unscaled time, so they keep going even when the game's time scale is zero. Settings are
 * loaded in Start, so the delayed-continue calls need Start to have run first.
 */
using System;
using UnityEngine.Assertions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Tutorial
{
    public class FocusWidgetViewPresenter : MVC.BaseViewPresenter, IFocusWidgetViewPresenter
    {
        [SerializeField]
        private GameObject Base;
        [SerializeField]
        private Button StoryButton;
        [SerializeField]
        private RectTransform DescriptionPositioner;
        [SerializeField]
        private Text Description;
        [SerializeField]
        private RectTransform ArrowPositioner;
        [SerializeField]
        private Transform ArrowRotator;
        [SerializeField]
        private RectTransform DragAnimation;
        [SerializeField]
        private Text StoryText;
        [SerializeField]
        private Image StoryTellerPicture;
        [SerializeField]
        private Text StoryTellerName;
        [SerializeField]
        private GameObject NoStoryNext;
        [SerializeField]
        private Button NoStoryNextButton;

        private Tween _dragTween;
        private Tween _nextButtonTween;
        private FocuserSettings _focuserSettings;

        public IObservable<Unit> OnNextButtonClicked()
        {
            // Clicks on either Next button arrive on the same stream.
            return Observable.Merge(StoryButton.OnClickAsObservable(), NoStoryNextButton.OnClickAsObservable());
        }

        private void Start()
        {
            _focuserSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<FocuserSettings>();
        }

        public void ShowWidget(bool shouldShow)
        {
            Base.SetActive(shouldShow);
        }

        public void ShowStoryButton(bool shouldShow)
        {
            StoryButton.gameObject.SetActive(shouldShow);
        }

        public void ShowNonStoryButton(bool shouldShow)
        {
            NoStoryNext.SetActive(shouldShow);
        }

        public void SetStorytellerText(string tellerName, Sprite picture, string text)
        {
            StoryText.text = text;
            // The name is shown upper-cased and followed by " :".
            StoryTellerName.text = tellerName.ToUpper()+" :";
            StoryTellerPicture.sprite = picture;
        }

        public void SetOurText(string text)
        {
            Description.text = text;
        }

        public void ShowOurText(bool shouldShow)
        {
            DescriptionPositioner.gameObject.SetActive(shouldShow);
        }

        public void SetOurTextPosition(Vector2 position)
        {
            DescriptionPositioner.anchoredPosition = position;
        }

        public void ShowArrow(bool shouldShow)
        {
            ArrowPositioner.gameObject.SetActive(shouldShow);
        }

        public void SetArrowPositionAndDirection(Vector2 position, Vector3 rotation)
        {
            ArrowPositioner.anchoredPosition = position;
            ArrowRotator.localEulerAngles = rotation;
        }

        public void PlayDragAnimation(Vector2 startPosition, Vector2 endPosition)
        {
            DragAnimation.gameObject.SetActive(true);
            // Any earlier hint loop is killed, so only one runs at a time.
            if (_dragTween != null) _dragTween.Kill();

            DragAnimation.anchoredPosition = startPosition;
            // A loop count of -1 repeats forever, restarting from the start position each cycle,
            // and the true passed to SetUpdate makes it run on unscaled time.
            _dragTween = DragAnimation
                .DOLocalMove(endPosition, 0.7f)
                .SetLoops(-1, LoopType.Restart)
                .SetUpdate(true);
        }

        public void StopDragAnimation()
        {
            // Kills the loop before hiding the hint, so no tween keeps moving a hidden object.
            if(_dragTween != null) _dragTween.Kill();
            DragAnimation.gameObject.SetActive(false);
        }

        public void AllowNonStoryContinueWithDelay()
        {
            ContinueTween(NoStoryNextButton);
        }

        public void AllowStoryContinueWithDelay()
        {
            ContinueTween(StoryButton);
        }

        public void ContinueTween(Button continueButton)
        {
            // Kills any pending delay, so an older sequence cannot re-enable its button while a
            // new delay is running.
            _nextButtonTween.Kill();

            // Disabling the Button component blocks clicks while the button stays visible.
            continueButton.enabled = false;

            Sequence s = DOTween.Sequence();
            // Waits NextButtonAppearanceDelay seconds on unscaled time and then re-enables the
            // button; the sequence is stored so the next call can kill it.
            s.AppendInterval(_focuserSettings.NextButtonAppearanceDelay)
                .SetUpdate(true);
            s.AppendCallback(() => { continueButton.enabled = true; });
            s.Play();
            _nextButtonTween = s;
        }
    }
}
