/*
 * Responds to a click on the decoration warning.
 */
namespace RenneTro
{
    public interface IDecorationWarningService : IService
    {
        void WarningClicked();
    }
}
