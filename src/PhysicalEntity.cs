/*
 * Entity asset holding the prefabs and footprint; in the editor it logs an error when an
 * uncentered footprint has a zero coordinate.
 */
using UnityEngine;

public class PhysicalEntity : Entity
{
    public GameObject Prefab;
    public GameObject VisualPrefab;

    public CollisionMatrix CollisionMatrix;

    private void OnValidate()
    {
        if (CollisionMatrix.Centered)
            return;

        foreach (var item in CollisionMatrix.Matrix)
        {
            // One error per validation pass, even if several cells hold a zero.
            if (item.x == 0 || item.y == 0)
            {
                Debug.LogError($"Entity {name} is not centered but contains value 0. Change it to '1' or '-1'");
                break;
            }
        }
    }
}
