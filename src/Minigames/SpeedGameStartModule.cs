/*
 * A non-object clickable for the speed minigame that starts the game on the first click.
 */
using UnityEngine;

namespace Minigames {
    public class SpeedGameStartModule : IClickable
    {
        private IMinigameSpeed _minigameSpeed;

        public SpeedGameStartModule(IMinigameSpeed minigameSpeed)
        {
            _minigameSpeed = minigameSpeed;
        }

        public InputModulePriority Priority => InputModulePriority.SpeedGameStartClick;

        public GameObject GetGameObject()
        {
            return null;
        }

        /// <summary>
        /// Once the game has started it returns false, so the receiver passes the click on to other
        /// clickables.
        /// </summary>
        public bool OnClick(Ray ray)
        {
            if (!_minigameSpeed.HasGameStarted())
            {
                _minigameSpeed.OnStartButtonClicked();
                return true;
            }
            return false;
        }
    }
}
