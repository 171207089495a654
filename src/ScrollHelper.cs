/*
 * Scrolls a vertical list the minimum amount needed to bring the child at index fully into view.
 */
using DG.Tweening;
using UnityEngine;

public static class ScrollHelper {
    public static void VerticalScrollToIndex(RectTransform content, int index, float speed = 400f, TweenCallback callback = null) {
        float scrollViewOffset = content.anchoredPosition.y;
        // Assumes equal child heights. For example, content 500 high with 5 children and a
        // 200-high viewport at index 3 gives top 300 and bottom 400, so an offset of 0 becomes
        // 200.
        float childHeight = content.rect.height / content.childCount;
        float viewHeight = ((RectTransform) content.parent).rect.height;

        float offsetTop = childHeight * index;
        float offsetBot = offsetTop + childHeight;
        if (offsetTop < scrollViewOffset) {
            scrollViewOffset = offsetTop;
        } else if (offsetBot > scrollViewOffset + viewHeight) {
            scrollViewOffset = offsetBot - viewHeight;
        }

        var pos = content.anchoredPosition;
        pos.y = scrollViewOffset;
        // A negative speed jumps instantly. Otherwise speed is in units per second, and timeScale
        // is ignored.
        if (speed < 0) {
            content.anchoredPosition = pos;
        } else {
            content.DOAnchorPos(pos, speed).SetUpdate(true).SetEase(Ease.OutSine).SetSpeedBased(true)?.OnComplete(callback);
        }
    }
}
