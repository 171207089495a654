using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UsableEntityData
{
    /// <summary>
    /// The int importer fills a float field, so use time only ever holds whole numbers.
    /// </summary>
    [FromCSV("time per use", Importer = typeof(IntImporter))]
    public float UseTime;

    // Column reads as "stamina per use" in new settings, but stays as legacy name in old settings
    [FromCSV("stamina per use", "stamina tier", Importer = typeof(StaminaImporter))]
    public Stamina StaminaChange;
}
