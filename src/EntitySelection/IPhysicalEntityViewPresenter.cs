namespace EntitySelection
{
    /// <summary>
    /// Panel for a placed physical entity (equipment, furniture or decoration).
    /// </summary>
    public interface IPhysicalEntityViewPresenter : IEntityViewPresenter
    {
    }
}
