/*
 * Input module receiving clicks as rays and answering each with a boolean.
 */
using UnityEngine;

public interface IClickable : IInputModule
{
    bool OnClick(Ray ray);
}
