using System.Collections.Generic;
using System.Linq;
using ShopWidget;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tutorial
{
    /// <summary>
    /// Reads focus uris of the form "window://segment[/segment...][/index][?key]", lower case:
    /// window is a WindowType name, the window the target lives in (a uri without "://" is in no
    /// window); the last named segment is the SegmentName of a registered UriInfo, none means the
    /// default focus object; index picks the index-th active UriInfo of that name, for items of a
    /// list; key is one of that UriInfo's QueryKeys and picks the paired QueryValues object.
    /// The first segment tells the window how to open: a shop section name ("shop://equipment/item/2"),
    /// "competition" or "guild" for the tournament, "item" for the headhunter; it is kept in
    /// ExtraData, which is -1 for every other uri (a plain target).
    /// Buttons are locked and unlocked through their enabled flag, so the game's own interactable
    /// changes are left alone.
    /// </summary>
    public class UriInterpreter : IUriInterpreter
    {
        private const int PlainTarget = -1;

        private readonly List<UriInfo> _uriInfos = new List<UriInfo>();
        private readonly Dictionary<Button, bool> _savedButtonStates = new Dictionary<Button, bool>();
        private GameObject _defaultObject;
        private string _segmentName;
        private string _queryKey;

        public FocusData TargetData { get; private set; }

        public void SetUpDataFromUri(string fullUri)
        {
            var windowAndPath = fullUri.Split(new[] { "://" }, 2, StringSplitOptions.None);
            var windowType = windowAndPath.Length == 2
                ? (WindowType)Enum.Parse(typeof(WindowType), windowAndPath[0], true)
                : WindowType.None;
            var pathAndQuery = windowAndPath[windowAndPath.Length - 1].Split('?');
            _queryKey = pathAndQuery.Length > 1 ? pathAndQuery[1] : string.Empty;

            var segments = pathAndQuery[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var itemIndex = -1;
            if (segments.Count > 0 && int.TryParse(segments[segments.Count - 1], out itemIndex))
            {
                segments.RemoveAt(segments.Count - 1);
            }
            else
            {
                itemIndex = -1;
            }

            _segmentName = segments.Count > 0 ? segments[segments.Count - 1] : string.Empty;
            TargetData = new FocusData
            {
                WindowType = windowType,
                ExtraData = segments.Count > 0 ? GetExtraData(windowType, segments[0]) : PlainTarget,
                ItemIndex = itemIndex
            };
        }

        public GameObject GetObjectFromRequestedUri()
        {
            if (_segmentName == string.Empty)
            {
                return _defaultObject;
            }

            var uriInfo = _uriInfos
                .Where(info => info != null && info.gameObject.activeInHierarchy && info.SegmentName.ToLower() == _segmentName)
                .OrderBy(info => info.transform.GetSiblingIndex())
                .ElementAtOrDefault(Math.Max(TargetData.ItemIndex, 0));
            if (uriInfo == null)
            {
                return null;
            }

            if (_queryKey == string.Empty)
            {
                return uriInfo.gameObject;
            }

            var keyIndex = Array.FindIndex(uriInfo.QueryKeys, key => key.ToLower() == _queryKey);
            return keyIndex >= 0 && keyIndex < uriInfo.QueryValues.Length ? uriInfo.QueryValues[keyIndex] : null;
        }

        public void Register(UriInfo info)
        {
            _uriInfos.Add(info);
        }

        public void SetDefaultObject(GameObject go)
        {
            _defaultObject = go;
        }

        /// <summary>
        /// Only active buttons are found, so this is called again after a window opens. A button's
        /// state is saved the first time it is locked and kept until RestoreAllButtons.
        /// </summary>
        public void DisableAllButtons()
        {
            foreach (var button in Object.FindObjectsOfType<Button>())
            {
                if (!_savedButtonStates.ContainsKey(button))
                {
                    _savedButtonStates.Add(button, button.enabled);
                }
                button.enabled = false;
            }
        }

        public void EnableTargetButton(Button button)
        {
            if (button != null)
            {
                button.enabled = true;
            }
        }

        public void RestoreAllButtons()
        {
            foreach (var savedState in _savedButtonStates)
            {
                if (savedState.Key != null)
                {
                    savedState.Key.enabled = savedState.Value;
                }
            }
            _savedButtonStates.Clear();
        }

        public void EnableAllScrollRects(bool shouldEnable)
        {
            foreach (var scrollRect in Object.FindObjectsOfType<ScrollRect>())
            {
                scrollRect.enabled = shouldEnable;
            }
        }

        private static int GetExtraData(WindowType windowType, string firstSegment)
        {
            switch (windowType)
            {
                case WindowType.Shop:
                    ShopSection section;
                    return Enum.TryParse(firstSegment, true, out section) ? (int)section : PlainTarget;
                case WindowType.Tournament:
                    return firstSegment == "competition" ? 1 : firstSegment == "guild" ? 2 : PlainTarget;
                case WindowType.Headhunter:
                    return firstSegment == "item" ? 1 : PlainTarget;
                default:
                    return PlainTarget;
            }
        }
    }
}
