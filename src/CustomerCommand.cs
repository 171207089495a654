/*
 * Holds a customer command as a name and a world position, which are the only serialized parts.
 * For "Use" commands, the target view is looked up from the collision service at that position on
 * each read; other names give null.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class CustomerCommand
{
    public string Name { get; set; }
    public Vector3 Position { get; set; }
    
    [JsonIgnore]
    public UsableEntityView EntityView
    {
        get
        {
            return Name != "Use" ? null : Singleton<ServiceLocator>.Instance.GetService<CollisionService>().GetEntityAt(Position).GetComponent<UsableEntityView>();
        } 
        set
        {
            Position = value.transform.position;
        }
    }
    public override string ToString()
    {
        return Name == "Use" ? $"[Use] {EntityView.Equipment.Name}" : $"[GoTo] {Position}";
    }
}
