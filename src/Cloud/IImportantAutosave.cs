namespace Cloud
{
    /// <summary>
    /// Saves to the cloud with the important flag when something worth keeping happens.
    /// </summary>
    public interface IImportantAutosave : IService, IInitializable, IDestroyable
    {
    }
}
