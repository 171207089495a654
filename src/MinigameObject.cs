/*
 * Bundles a minigame controller, its room holder and regular model.
 */
using Minigames;
using UnityEngine;

public class MinigameObject
{
    public IMinigameController MinigameController;
    public Transform RoomHolder;
    public GameObject RegularVisual;
}
