/*
 * A named transform where a customer approaches a usable entity.
 */
using UnityEngine;
public class EntryPoint {
    public Transform Transform;

    public string Name;
}
