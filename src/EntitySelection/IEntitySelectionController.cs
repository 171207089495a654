/*
 * Selects an entity from its EntityModel.
 */
namespace EntitySelection
{
    public interface IEntitySelectionController : IService
    {
        void Select( EntityModel model );
    }
}
