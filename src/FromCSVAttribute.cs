using System;

/// <summary>
/// Marks a field filled from a CSV row: the cells of the named columns go to the Importer. A
/// NestedObject field is instead filled from the same row, field by field.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class FromCSVAttribute : Attribute
{
    public string[] Columns { get; private set; }
    public Type Importer { get; set; }
    public bool NestedObject { get; set; }

    public FromCSVAttribute(params string[] columns)
    {
        Columns = columns;
    }
}
