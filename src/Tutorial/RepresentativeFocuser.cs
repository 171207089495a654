/*
 * Exposes the focus rectangle of the IFocuser on the parent's GameObject as its own, passing every
 * read and write through to it. The parent is found in Start. Without a parent focuser, and before
 * Start, reads give a 50 by 50 area at offset 0 and writes are dropped.
 */
namespace Tutorial
{
    using UnityEngine;

    public class RepresentativeFocuser : MonoBehaviour, IFocuser
    {
        private IFocuser _parentFocuser;

        public int FocusWidth
        {
            get
            {
                return _parentFocuser != null ? _parentFocuser.FocusWidth : 50;
            }
            set
            {
                if (_parentFocuser != null) _parentFocuser.FocusWidth = value;
            }
        }

        public int FocusHeight
        {
            get
            {
                return _parentFocuser != null ? _parentFocuser.FocusHeight : 50;
            }
            set
            {
                if (_parentFocuser != null) _parentFocuser.FocusHeight = value;
            }
        }

        public int OffsetX
        {
            get
            {
                return _parentFocuser != null ? _parentFocuser.OffsetX : 0;
            }
            set
            {
                if (_parentFocuser != null) _parentFocuser.OffsetX = value;
            }
        }

        public int OffsetY
        {
            get
            {
                return _parentFocuser != null ? _parentFocuser.OffsetY : 0;
            }
            set
            {
                if (_parentFocuser != null) _parentFocuser.OffsetY = value;
            }
        }

        // Use this for initialization
        private void Start()
        {
            var transformParent = transform.parent;
            if (transformParent == null)
            {
                return;
            }
            // Only the direct parent's GameObject is searched, not higher ancestors; if it has no
            // IFocuser the field stays null and the defaults apply.
            _parentFocuser = transformParent.GetComponent<IFocuser>();
        }
    }
}
