/*
 * Choices for handling an empty CSV line: no columns, an empty column, ignore it, or end of file.
 */
namespace Mono.Csv
{
    public enum EmptyLineBehavior
    {
        NoColumns,
        EmptyColumn,
        Ignore,
        EndOfFile
    }
}
