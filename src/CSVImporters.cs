using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads the first cell as a whole number and converts it to the field's type, so it also fills
/// float fields.
/// </summary>
public class IntImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        var cell = data.FirstOrDefault().Data;
        if (string.IsNullOrWhiteSpace(cell))
        {
            return;
        }
        var value = int.Parse(cell.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        field.SetValue(instance, System.Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
    }
}

public class StringImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        field.SetValue(instance, data.FirstOrDefault().Data ?? string.Empty);
    }
}

/// <summary>
/// "true", "yes", "x" and "1" are true, anything else false.
/// </summary>
public class BoolImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        var cell = (data.FirstOrDefault().Data ?? string.Empty).Trim().ToLowerInvariant();
        field.SetValue(instance, cell == "true" || cell == "yes" || cell == "x" || cell == "1");
    }
}

/// <summary>
/// Enum fields stored as their number, e.g. a furniture flavor 0 to 3.
/// </summary>
public class EnumFromNumImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        var cell = data.FirstOrDefault().Data;
        if (string.IsNullOrWhiteSpace(cell))
        {
            return;
        }
        field.SetValue(instance, System.Enum.ToObject(field.FieldType, int.Parse(cell.Trim(), CultureInfo.InvariantCulture)));
    }
}

/// <summary>
/// A price cell is coins ("1500") or gems ("15 gems"); the coin and gem importers share the
/// column and each takes only its own currency, leaving 0 otherwise.
/// </summary>
public abstract class CostImporter : ICSVImporter
{
    protected abstract bool Gems { get; }

    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        var cell = (data.FirstOrDefault().Data ?? string.Empty).Trim().ToLowerInvariant();
        bool inGems = cell.EndsWith("gems");
        var number = inGems ? cell.Substring(0, cell.Length - 4).Trim() : cell;
        int cost = inGems == Gems && number.Length > 0 ? int.Parse(number, CultureInfo.InvariantCulture) : 0;
        field.SetValue(instance, cost);
    }
}

public class CoinCostImporter : CostImporter
{
    protected override bool Gems { get { return false; } }
}

public class GemCostImporter : CostImporter
{
    protected override bool Gems { get { return true; } }
}

/// <summary>
/// "value tier", e.g. "-2 Type1" or "-2 1"; a lone value is tier Type0.
/// </summary>
public class StaminaImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        var cell = data.Select(d => d.Data).FirstOrDefault(d => !string.IsNullOrWhiteSpace(d));
        if (cell == null)
        {
            return;
        }
        var parts = cell.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        var type = parts.Length > 1 ? (StaminaType)System.Enum.Parse(typeof(StaminaType), parts[1], true) : StaminaType.Type0;
        field.SetValue(instance, new Stamina(int.Parse(parts[0], CultureInfo.InvariantCulture), type));
    }
}

/// <summary>
/// The cell names a Resources text asset holding the room layout in the .room format.
/// </summary>
public class RoomDataImporter : ICSVImporter
{
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data)
    {
        var path = data.FirstOrDefault().Data;
        if (string.IsNullOrWhiteSpace(path))
        {
            return;
        }
        var asset = Resources.Load<TextAsset>(path.Trim());
        field.SetValue(instance, JsonUtility.FromJson<RoomData>(asset.text));
    }
}
