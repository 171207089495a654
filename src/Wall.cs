/*
 * Holds one wall segment's pillar and the direction the wall faces, which together decide whether
 * the pillar shows. Setting IsInterior hides the pillar of walls inside the floor, and
 * AlwaysVisible blocks IsInterior changes and stops Hide. Show and the IsPillarVisible setter act
 * only on walls that are not interior. The gizmo draws ForwardVec from a point a quarter unit up.
 */
using UnityEngine;

public class Wall : MonoBehaviour {
    public Vector3 ForwardVec {
        get { return _forwardVec; }
        set { _forwardVec = value; }
    }

    public bool IsPillarVisible {
        get { return WallPillar.activeSelf; }
        set {
            if (IsInterior == false) {
                WallPillar.SetActive(value);
            }
        }
    }

    public bool IsInterior {
        get {
            return _isInterior;
        }
        set {
            // An always-visible wall keeps its serialized interior flag and its pillar state.
            if (AlwaysVisible) {
                return;
            }
            
            _isInterior = value;
            if (WallPillar != null) {
                WallPillar.SetActive(!_isInterior);
            }
        }
    }

    [SerializeField] private Transform WallsBase;
    [SerializeField] private GameObject WallPillar;
    [SerializeField] private bool AlwaysVisible;

    [SerializeField] private bool _isInterior;
    [SerializeField] private Vector3 _forwardVec;

    public void Show() {
        if (_isInterior == false) {
            WallPillar.gameObject.SetActive(true);
        }
    }

    public void Hide() {
        if (AlwaysVisible == false) {
            WallPillar.gameObject.SetActive(false);
        }
    }

    private void OnDrawGizmosSelected() {
        Gizmos.DrawRay(new Ray(transform.position + Vector3.up * .25f, _forwardVec));
    }
}
