/*
 * Named ScriptableObject base; GetName and GetDisplayName both return Name unless overridden.
 */
using UnityEngine;

public class Entity : ScriptableObject
{
    [FromCSV("name", Importer = typeof(StringImporter))]
    public string Name;

    public virtual string GetName()
    {
        return Name;
    }

    public virtual string GetDisplayName()
    {
        return Name;
    }
}
