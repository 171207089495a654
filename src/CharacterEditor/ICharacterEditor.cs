/*
 * Opens the character editor from a template and returns the edited name, sex and visuals as an
 * observable.
 */
using UniRx;

namespace CharacterEditor
{
    public interface ICharacterEditor : IService
    {
        IObservable<CharacterNameSexAndVisual> Open( CharacterNameSexAndVisual template );
    }
}
