/*
 * Asset listing storytellers, each with a name, type and picture.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Storytellers", menuName = "Entity/Storytellers")]
public class StorytellerData : ScriptableObject
{
    public Storyteller[] Storytellers;
}

[System.Serializable]
public class Storyteller
{
    public string Name;
    public StorytellerType Type;
    public Sprite Picture;
}
