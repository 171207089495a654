/*
 * Resolves tutorial uris to game objects: it sets up target data from a uri, fetches the requested
 * object, registers uri info and sets a default object. It also disables, restores or selectively
 * enables buttons, and toggles scroll rects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public interface IUriInterpreter : IService
    {
        FocusData TargetData { get; }
        void SetUpDataFromUri(string fullUri);
        GameObject GetObjectFromRequestedUri();
        void Register(UriInfo info);
        void SetDefaultObject(GameObject go);
        void DisableAllButtons();
        void EnableTargetButton(Button button);
        void RestoreAllButtons();
        void EnableAllScrollRects(bool shouldEnable);
    }
}
