/// <summary>
/// Pairs a single CSV cell value with the name of its column.
/// </summary>
public struct CSVData
{
    public string ColumnName;
    public string Data;
}
