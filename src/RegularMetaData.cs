/*
 * Serializable id and star count, read from the id and star columns.
 */
using System;

[Serializable]
public class RegularMetaData
{
    [FromCSV("id", Importer = typeof(StringImporter))]
    public string ID;
    
    [FromCSV("star", Importer = typeof(IntImporter))]
    public int Stars;
}
