/*
 * View contract for the tutorial focus widget. It covers the story and non-story buttons with
 * delayed continue, storyteller text with a name and a picture, and a separate positionable text.
 * It also drives an arrow with a position and rotation, and a drag animation that can be started
 * and stopped. Next-button clicks come back as a stream.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace Tutorial
{
    public interface IFocusWidgetViewPresenter : MVC.IBaseViewPresenter
    {
        IObservable<Unit> OnNextButtonClicked();

        void ShowWidget(bool shouldShow);
        void ShowStoryButton(bool shouldShow);
        void ShowNonStoryButton(bool shouldShow);
        void SetStorytellerText(string tellerName, Sprite picture, string text);
        void SetOurText(string text);
        void ShowOurText(bool shouldShow);
        void SetOurTextPosition(Vector2 position);
        void ShowArrow(bool shouldShow);
        void SetArrowPositionAndDirection(Vector2 position, Vector3 rotation);
        void PlayDragAnimation(Vector2 startPosition, Vector2 endPosition);
        void StopDragAnimation();
        void AllowStoryContinueWithDelay();
        void AllowNonStoryContinueWithDelay();
    }
}
