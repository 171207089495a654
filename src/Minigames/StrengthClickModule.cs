/*
 * A non-object clickable for the strength minigame. The first click starts the game, and later
 * clicks are forwarded while the player is allowed to click.
 */
using UnityEngine;

namespace Minigames
{
    public class StrengthClickModule : IClickable
    {
        private IMinigameStrength _minigameStrength;

        public StrengthClickModule(IMinigameStrength minigameStrength)
        {
            _minigameStrength = minigameStrength;
        }

        public InputModulePriority Priority => InputModulePriority.StrengthClick;

        public GameObject GetGameObject()
        {
            return null;
        }

        public bool OnClick(Ray ray)
        {
            if (!_minigameStrength.HasGameStarted())
            {
                _minigameStrength.OnStartButtonClicked();
            } else {
                // Returning false here leaves the click unhandled, so the receiver tries the
                // remaining clickables.
                if(!_minigameStrength.CanPlayerClick())
                {
                    return false;
                }
                _minigameStrength.OnPointerClick();
            }
            return true;
        }
    }
}
