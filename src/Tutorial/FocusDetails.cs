using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// Places the focus widget's arrow and text around a focused screen point. Screen points are
    /// pixels from the bottom-left corner; UI points are anchored positions on the HUD canvas,
    /// centred on the screen and laid out for a reference height of 720.
    /// </summary>
    public class FocusDetails
    {
        private const float ReferenceWidth = 1280f;
        private const float ReferenceHeight = 720f;

        private readonly int _screenWidth;
        private readonly int _screenHeight;
        private readonly int _arrowOffset;

        public FocusDetails(int screenWidth, int screenHeight, int arrowOffset)
        {
            _screenWidth = screenWidth;
            _screenHeight = screenHeight;
            _arrowOffset = arrowOffset;
        }

        /// <summary>
        /// x and y are the arrow's UI position, z its rotation in degrees. The arrow points right
        /// from the left of the focused rectangle, or left from its right side when the target is
        /// on the left half of the screen. border is the rectangle's half size in pixels.
        /// </summary>
        public Vector3 CalculateArrowPosAndDirection(Vector3 screenPos, Vector2 border)
        {
            var gap = border.x + _arrowOffset * _screenWidth / ReferenceWidth;
            var pointsLeft = screenPos.x < _screenWidth / 2f;
            var arrowScreenPos = new Vector3(pointsLeft ? screenPos.x + gap : screenPos.x - gap, screenPos.y, 0f);
            var uiPos = ScreenPointToUIPoint(arrowScreenPos);
            return new Vector3(uiPos.x, uiPos.y, pointsLeft ? 180f : 0f);
        }

        /// <summary>
        /// The text goes to the middle of the screen half the target is not on, at the target's
        /// height kept within the middle half of the screen.
        /// </summary>
        public Vector2 CalculateTextPosition(Vector3 screenPos)
        {
            var uiPos = ScreenPointToUIPoint(screenPos);
            var quarterWidth = _screenWidth / UIScale / 4f;
            var quarterHeight = ReferenceHeight / 4f;
            var x = uiPos.x < 0f ? quarterWidth : -quarterWidth;
            return new Vector2(x, Mathf.Clamp(uiPos.y, -quarterHeight, quarterHeight));
        }

        public Vector2 ScreenPointToUIPoint(Vector3 screenPoint)
        {
            return new Vector2((screenPoint.x - _screenWidth / 2f) / UIScale, (screenPoint.y - _screenHeight / 2f) / UIScale);
        }

        private float UIScale
        {
            get { return _screenHeight / ReferenceHeight; }
        }
    }
}
