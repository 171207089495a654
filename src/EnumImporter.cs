/*
 * Assigns the first CSV cell, parsed as the field's enum type, to the field on the given instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Imports CSV data into enum fields.
/// </summary>
public class EnumImporter : ICSVImporter {
    public void Import(object instance, FieldInfo field, IEnumerable<CSVData> data) {
        if (data.Count() == 0) {
            Debug.LogWarning($"Failed to import {field.Name} because no data!");
            return;
        }
        
        var objData = data.First().Data as string;
        // All whitespace is stripped and case is ignored, so " Two Days " parses as TwoDays. A
        // name that still doesn't match makes Enum.Parse throw.
        objData = Regex.Replace(objData, @"\s+", string.Empty);

        object fieldData = System.Enum.Parse(field.FieldType, objData, true);

        field.SetValue(instance, fieldData);
    }
}
