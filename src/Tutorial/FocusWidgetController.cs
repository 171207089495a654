/*
 * Controls the tutorial focus widget: it hides the widget at start, forwards Next clicks to the
 * focus service, and turns requests for text, the arrow and the drag hint into presenter calls.
 * SetText chooses among three layouts: plain text with no button, plain text with a delayed Next
 * button, and a storyteller box with a delayed Next button. Clear hides the arrow, both kinds of
 * text and both buttons, and stops the drag hint. The constructor calls Clear, so every element
 * starts hidden.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Random = System.Random;
using Tutorial;
using System.Linq;

namespace Tutorial
{
    public class FocusWidgetController : IFocusWidgetController
    {
        private ISettingsService _settings;
        private IFocusWidgetViewPresenter _viewPresenter;

        public FocusWidgetController(IFocusWidgetViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _settings = ServiceLocator.Instance.GetService<ISettingsService>();
            var focusService = ServiceLocator.Instance.GetService<IFocusService>();
            viewPresenter.ShowWidget(false);
            // AddTo ties the subscription to the presenter's component, so it is disposed when
            // that object is destroyed.
            viewPresenter.OnNextButtonClicked().Subscribe(_ => { focusService.OnNextClicked(); }).AddTo(viewPresenter);
            Clear();
        }

        public void PlayDragAnimation(Vector2 startPosition, Vector2 endPosition)
        {
            Vector2 direction = (endPosition - startPosition).normalized;
            // The hint only covers 100 units from the start towards the end: a start of (0,0) and
            // an end of (300,400) give a direction of (0.6,0.8) and an end point of (60,80). When
            // both points are equal the direction is zero, so the hint stays in place.
            Vector2 halfStart = startPosition + (direction * 100);
            _viewPresenter.PlayDragAnimation(startPosition, halfStart);
        }

        public void SetText(bool withoutNext, string text, StorytellerType storytellerType)
        {
            // When withoutNext is set, only the plain text is shown and no Next button appears.
            if (withoutNext)
            {
                _viewPresenter.ShowOurText(true);
                _viewPresenter.SetOurText(text);
                return;
            }

            if (storytellerType == StorytellerType.None)
            {
                _viewPresenter.ShowOurText(true);
                _viewPresenter.SetOurText(text);
                _viewPresenter.ShowNonStoryButton(true);
                _viewPresenter.AllowNonStoryContinueWithDelay();
            }
            else
            {
                Storyteller[] tellers = _settings.GetStoryTellers();
                // First throws if no configured storyteller has this type.
                Storyteller teller = tellers.First(t => t.Type == storytellerType);

                _viewPresenter.ShowStoryButton(true);
                _viewPresenter.SetStorytellerText(teller.Name, teller.Picture, text);
                _viewPresenter.AllowStoryContinueWithDelay();
            }
        }

        public void ShowWidget(bool shouldShow)
        {
            _viewPresenter.ShowWidget(shouldShow);
        }

        public void Clear()
        {
            _viewPresenter.ShowArrow(false);
            _viewPresenter.ShowOurText(false);
            _viewPresenter.ShowStoryButton(false);
            _viewPresenter.ShowNonStoryButton(false);
            _viewPresenter.StopDragAnimation();
        }

        public void ShowArrow(bool shouldShow)
        {
            _viewPresenter.ShowArrow(shouldShow);
        }

        public void SetArrowPositionAndDirection(Vector2 position, Vector3 rotation)
        {
            _viewPresenter.SetArrowPositionAndDirection(position, rotation);
        }

        public void SetOurTextPosition(Vector2 position)
        {
            _viewPresenter.SetOurTextPosition(position);
        }
    }
}
