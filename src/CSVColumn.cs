/*
 * Holds one CSV column as its header name plus a list of cell strings.
 */
using System.Collections.Generic;

public struct CSVColumn
{
    public string ColumnName;
    public List<string> Data;
}
