/*
 * Extension helpers for dictionaries, lists, game objects, cameras, byte arrays and GameSparks
 * data, plus an adapter that turns two-argument events into observables. The camera helpers cast a
 * screen-point ray onto a plane. The gym clamp reads its bounds from services fetched through the
 * ServiceLocator singleton, so those services must be registered before it is called. Layer
 * setting, child search and GSData printing recurse depth-first through their hierarchies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using GameSparks.Core;
using MEC;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public static class BaseExtensions {
    /// <summary>
    /// Returns the stored value when the key exists; otherwise it falls back to the largest value
    /// in the dictionary, so {1:5, 2:9} with key 3 gives 9. An empty dictionary gives int.MinValue.
    /// </summary>
    public static int xGet(this Dictionary<int, int> dict, int key) {
        if (dict.ContainsKey(key)) {
            return dict[key];
        }
        
        int tempValue = int.MinValue;
        foreach (var dictPair in dict) {
            if (dictPair.Value > tempValue) {
                tempValue = dictPair.Value;
            }
        }

        return tempValue;
    }

    /// <summary>
    /// Sets the layer on this object first, then recursively on every descendant.
    /// </summary>
    public static void xSetLayerRecursively(this GameObject go, int layer) {
        go.layer = layer;
        foreach (Transform c in go.transform) {
            c.gameObject.xSetLayerRecursively(layer);
        }
    }

    /// <summary>
    /// Anchors at the parent's corners with zero offsets make the rect fill its parent exactly.
    /// </summary>
    public static void xExpandToParent(this RectTransform rt) {
        rt.anchorMax = Vector2.one;
        rt.anchorMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
    }


        
    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so idx is a valid index. On an
    /// empty list, the indexer throws.
    /// </summary>
    public static T xPopRandomItem<T>(this List<T> list) {
        int idx = UnityEngine.Random.Range(0, list.Count);
        T item = list[idx];
        list.RemoveAt(idx);
        return item;
    }

    /// <summary>
    /// Unlike xPopRandomItem, an empty list returns null, and the list is never modified.
    /// </summary>
    public static T xGetRandomItem<T>(this IList<T> list) where T : class {
        if (list.Count == 0)
            return null;

        int idx = UnityEngine.Random.Range(0, list.Count);
        return list[idx];
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
        foreach (T element in source) {
            action.Invoke(element);
        }
    }

    /// <summary>
    /// If the ray runs parallel to or away from the plane, this logs an error and returns
    /// Vector3.zero. Callers cannot tell that from a real hit at the origin.
    /// </summary>
    public static Vector3 GetPointOnPlaneFromScreenPoint(this Camera camera, Plane plane, Vector2 screenPoint) {
        var ray = camera.ScreenPointToRay(screenPoint);

        if (plane.Raycast(ray, out float distance)) {
            return ray.GetPoint(distance);
        } else {
            Debug.LogError("Couldn't determine click location");
            return Vector3.zero;
        }
    }
    
    /// <summary>
    /// Clamps only x and z; y is unchanged. Bound .x is the minimum, pushed outward by the offset's
    /// .x, and .y is the maximum, pushed out by the offset's .y. For example, Xbound (0,20) with
    /// offset (2,3) allows -2..23, so x=25 becomes 23.
    /// </summary>
    public static Vector3 ClampWithinGymBounds(this Camera camera, Vector3 camPos) {
        var gs = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
        GymSettings gymSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<GymSettings>();

        SizeBounds boundsBeforeOffset = gs.GymBounds;

        if (camPos.x <= boundsBeforeOffset.Xbound.x - gymSettings.CameraBoundsOffset.Xbound.x) {
            camPos.x = boundsBeforeOffset.Xbound.x - gymSettings.CameraBoundsOffset.Xbound.x;
        } else if (camPos.x >= boundsBeforeOffset.Xbound.y + gymSettings.CameraBoundsOffset.Xbound.y) {
            camPos.x = boundsBeforeOffset.Xbound.y + gymSettings.CameraBoundsOffset.Xbound.y;
        }

        if (camPos.z <= boundsBeforeOffset.Zbound.x - gymSettings.CameraBoundsOffset.Zbound.x) {
            camPos.z = boundsBeforeOffset.Zbound.x - gymSettings.CameraBoundsOffset.Zbound.x;
        } else if (camPos.z >= boundsBeforeOffset.Zbound.y + gymSettings.CameraBoundsOffset.Zbound.y) {
            camPos.z = boundsBeforeOffset.Zbound.y + gymSettings.CameraBoundsOffset.Zbound.y;
        }

        return camPos;
    }

    /// <summary>
    /// Intersects the screen-centre ray with the y=0 plane and truncates each coordinate toward
    /// zero, so (3.7, 0, -1.2) becomes (3, 0, -1). A ray that misses the plane throws.
    /// </summary>
    public static Vector3 GetPositionAtMiddleOfCamera(this Camera camera) {
        float distance = 0;
        Plane playerPlane;
        playerPlane = new Plane();
        playerPlane.SetNormalAndPosition(Vector3.up, Vector3.zero);

        var ray = camera.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2));
            
        if (playerPlane.Raycast(ray, out distance)) {
            Vector3 point = ray.GetPoint(distance);
            return new Vector3((int)point.x, (int)point.y, (int)point.z);
        } else {
            throw new UnityException("THIS SHOULD NOT HAPPEN!");
        }            
    }

    /// <summary>
    /// Each child is checked before its own subtree is searched, then the next sibling. Returns
    /// null when no name matches exactly.
    /// </summary>
    public static Transform xFindChild(this Transform t, string name) {
        for (var i = 0; i < t.childCount; i++) {
            var child = t.GetChild(i);
            if (child.name == name) return child;

            var foundChild = child.xFindChild(name);
            if (foundChild) return foundChild;
        }
 
        return null;
    }

    /// <summary>
    /// Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF".
    /// </summary>
    public static string ToHex(this byte[] hash) {
        var residual = string.Empty;
        foreach (var t in hash) {
            residual += t.ToString("X2");
        }

        return residual;
    }

    public static int GetContractLengthInDays(this ContractLength contract) {
        switch (contract) {
            case ContractLength.OneDay:
                return 1;
            case ContractLength.TwoDays:
                return 2;
            case ContractLength.ThreeDays:
                return 3;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Writes one "key : value" line per entry. A nested GSData is expanded recursively inline
    /// after its key, and null prints as empty.
    /// </summary>
    public static string xToString(this GSData data) {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>) data.BaseData) {
            string key = pair.Key;
            object value = pair.Value;
            string valueString = string.Empty;
            if (value is GSData) {
                valueString = ((GSData) value).xToString();
            } else if (value != null) {
                valueString = value.ToString();
            }

            sb.AppendLine($"{key} : {valueString}");
        }

        return sb.ToString();
    }
}

public static class xObservable {
    /// <summary>
    /// A two-argument event as a stream of tuples. The handler is added on the first subscription
    /// and removed when the last one is disposed.
    /// </summary>
    public static IObservable<Tuple<T1, T2>> FromEvent<T1, T2>(Action<Action<T1, T2>> addHandler, Action<Action<T1, T2>> removeHandler) {
        // Packs each (arg1, arg2) call into one Tuple, so the stream carries a single value.
        return Observable.FromEvent<Action<T1, T2>, Tuple<T1, T2>>(
            handler => (arg1, arg2) => handler(Tuple.Create(arg1, arg2)), addHandler, removeHandler);
    }
}
