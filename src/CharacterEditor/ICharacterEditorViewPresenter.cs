/*
 * View for the character editor. Every appearance category has its own left and right click
 * observables. A section pager shows one section by index, bounded by SectionCount. The name field
 * is set and reports its edits as strings. Randomize and accept are separate click streams.
 */
using MVC;
using UniRx;

namespace CharacterEditor
{
    public interface ICharacterEditorViewPresenter : IBaseViewPresenter
    {
        /// <summary>
        /// A caller stepping through sections with the left and right observables can use
        /// SectionCount to keep the index within range.
        /// </summary>
        void SetVisibleSection( int index );
        int SectionCount { get; }
        IObservable<Unit> OnSectionRightButtonClicked();
        IObservable<Unit> OnSectionLeftButtonClicked();

        void SetName( string name );
        /// <summary>
        /// Reports the name text as it changes; it is the counterpart of SetName.
        /// </summary>
        IObservable<string> OnNameChanged();

        IObservable<Unit> OnSexRightButtonClicked();
        IObservable<Unit> OnSexLeftButtonClicked();

        IObservable<Unit> OnBodyShapeRightButtonClicked();
        IObservable<Unit> OnBodyShapeLeftButtonClicked();

        IObservable<Unit> OnSkinColorRightButtonClicked();
        IObservable<Unit> OnSkinColorLeftButtonClicked();

        IObservable<Unit> OnHairRightButtonClicked();
        IObservable<Unit> OnHairLeftButtonClicked();

        IObservable<Unit> OnFaceRightButtonClicked();
        IObservable<Unit> OnFaceLeftButtonClicked();

        IObservable<Unit> OnBeardRightButtonClicked();
        IObservable<Unit> OnBeardLeftButtonClicked();
        /// <summary>
        /// Beard is the only category with an enabled setter, so its controls can be switched
        /// independently of the others.
        /// </summary>
        void SetBeardEnabled( bool enable );

        IObservable<Unit> OnHairColorRightButtonClicked();
        IObservable<Unit> OnHairColorLeftButtonClicked();

        IObservable<Unit> OnClothesColorRightButtonClicked();
        IObservable<Unit> OnClothesColorLeftButtonClicked();

        IObservable<Unit> OnClothesTypeRightButtonClicked();
        IObservable<Unit> OnClothesTypeLeftButtonClicked();

        /// <summary>
        /// Randomize and accept are single streams with no left and right pair.
        /// </summary>
        IObservable< Unit > OnRandomizeButtonClicked();
        IObservable< Unit > OnAcceptButtonClicked();
        }
}
