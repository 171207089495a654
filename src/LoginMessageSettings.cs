/*
 * Sets how long the login message stays on screen.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(fileName = "LoginMessage", menuName = "Settings/LoginMessage")]
public class LoginMessageSettings : GymWorld.Settings
{
    public float DurationOnScreen = 2;
}
