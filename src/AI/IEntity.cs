namespace AI
{
    /// <summary>
    /// Marker of everything a character's EntityContainer holds and looks up by type.
    /// </summary>
    public interface IEntity
    {
    }
}
