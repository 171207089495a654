/*
 * Root settings asset type. Its virtual Init is empty, so only subclasses that override it load
 * data.
 */
using UnityEngine;

namespace GymWorld
{
    public class Settings : ScriptableObject
    {
        public virtual void Init(ISettingsService service) {}
    }
}
