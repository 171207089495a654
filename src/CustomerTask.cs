/*
 * Serializable task records: Target is the goal count, Used is a reactive progress counter, and
 * the subclasses name the equipment stat or furniture flavour being counted.
 */
using System;
using UnityEngine;
using UniRx;

[Serializable]
public class CustomerTask
{
    public int Target;
    public ReactiveProperty<int> Used;
}

[Serializable]
public class UseEquipmentTask : CustomerTask {
    public StatName EquipmentStat;
}

[Serializable]
public class UseFurnitureTask : CustomerTask
{
    public FurnitureFlavors FurnitureFlavour;
}
