/*
 * Controller contract for the tutorial focus widget: show, hide or clear it, and set the text with
 * a storyteller and a without-next flag. It also positions the text and the arrow, and plays a
 * drag animation between two positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tutorial
{
    public interface IFocusWidgetController
    {
        void PlayDragAnimation(Vector2 startPosition, Vector2 endPosition);
        void SetText(bool withoutNext, string text, StorytellerType storytellerType);
        void ShowWidget(bool shouldShow);
        void Clear();
        void ShowArrow(bool shouldShow);
        void SetArrowPositionAndDirection(Vector2 position, Vector3 rotation);
        void SetOurTextPosition(Vector2 position);
    }
}
