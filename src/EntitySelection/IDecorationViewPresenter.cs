/*
 * Decoration selection panel. It extends the physical-entity panel with radius, type and bonus
 * text.
 */
namespace EntitySelection
{
    public interface IDecorationViewPresenter : IPhysicalEntityViewPresenter
    {
        void SetDecorationRadius( string text );
        void SetDecorationType( string text );
        void SetDecorationBonus( string text );
    }
}
