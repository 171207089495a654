/*
 * Fills one reflected field on an object from a sequence of column-value cells.
 */
using System.Collections.Generic;
using System.Reflection;

public interface ICSVImporter
{
    void Import(object instance, FieldInfo field, IEnumerable<CSVData> data);
}
