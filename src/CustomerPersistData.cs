/*
 * Holds a customer's saved equipment position, remaining time, appearance data and sex.
 */
using System;
using UnityEngine;

[Serializable]
public class CustomerPersistData
{
    public Vector3 EquipmentPosition { get; set; }
    public float TimeLeft { get; set; }
    public CharacterVisualData VisualData { get; set; }
    public CustomerSex Sex;
}
