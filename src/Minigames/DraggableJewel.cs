/*
 * Turns a jewel sprite into a draggable input target for the beauty minigame. Init must run before
 * any drag callback, because it caches the input receiver, the minigame and the input settings,
 * and tints the sprite. Starting a hold hides this object and gives the drag to the minigame,
 * which follows the pointer. On release the jewel reappears, and a raycast under the first touch
 * either replaces a ReplaceableJewel of a different color or hides the drag sprite.
 */
using UnityEngine;

namespace Minigames
{
    public class DraggableJewel : MonoBehaviour, IDraggable
    {
        [field: HideInInspector]
        public bool WasInitialized { get; private set; }

        public JewelColor JewelColor;
        public InputModulePriority Priority => InputModulePriority.BeautyDrag;

        private IInputReceiver _inputReceiver;
        private IMinigameBeauty _minigameBeauty;

        private InputSettings _inputSettings;

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// Returning false while dragging is locked lets the receiver's hold chooser move on to the
        /// next lower-priority hold.
        /// </summary>
        public bool OnHoldStarted(Vector2 mousePos)
        {
            if (_minigameBeauty.IsDraggingLocked())
            {
                return false;
            }
            gameObject.SetActive(false);
            _minigameBeauty.StartDragJewel(transform.localPosition, JewelColor, mousePos);
            return true;
        }

        public void OnHoldMoving(Vector2 mousePos)
        {
            _minigameBeauty.DragJewel(mousePos);
        }

        /// <summary>
        /// Both paths return true, so after a drag the receiver treats the release as handled and
        /// does not also fire a click.
        /// </summary>
        public bool OnHoldEnded()
        {
            Vector2 clickPosition = Input.touches[0].position;
            Camera camera = _inputReceiver.GetCamera();
            Vector3 clickPositionVector = camera.ScreenToWorldPoint(clickPosition);
            Ray ray = new Ray(clickPositionVector, camera.transform.forward);
            gameObject.SetActive(true);
            if (Physics.Raycast(ray, out RaycastHit hit, float.MaxValue))
            {
                var p = hit.collider.GetComponent<ReplaceableJewel>();
                // A jewel of the same color, or a hit with no ReplaceableJewel, falls through to
                // hiding the drag sprite.
                if (p != null && p.GetColor() != JewelColor)
                {
                    _minigameBeauty.ReplaceJewel(p);
                    return true;
                }
            }

            _minigameBeauty.HideDraggableSprite();
            return true;
        }

        /// <summary>
        /// The receiver compares this value against the summed squared plane deltas, not against a
        /// plain distance.
        /// </summary>
        public float GetMinDragDistance()
        {
            return _inputSettings.MinDistJewelDrag;
        }

        public DragDirections GetDragDirections()
        {
            // Depth is left out, so only x and y movement counts toward the drag threshold.
            return new DragDirections() { x = true, y = true, z = false };
        }

        public void Init(IMinigameBeauty minigameBeauty, Color jewelColor)
        {
            WasInitialized = true;
            _inputReceiver = ServiceLocator.Instance.GetService<IInputReceiver>();
            _minigameBeauty = minigameBeauty;
            GetComponent<SpriteRenderer>().color = jewelColor;
            _inputSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<InputSettings>();
        }
    }
}
