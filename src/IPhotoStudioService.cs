/*
 * Produces a portrait Sprite as an observable from visual data, sex and name.
 */
using UniRx;
using UnityEngine;

public interface IPhotoStudioService : IService
{
    IObservable<Sprite> GetSpriteFor(CharacterVisualData characterVisualData, CustomerSex customerSex, string name);
}
