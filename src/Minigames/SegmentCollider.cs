/*
 * Marks a collider as belonging to line one or line two.
 */
using UnityEngine;

namespace Minigames {
    public class SegmentCollider : MonoBehaviour
    {
        public bool IsLine1;   
    
    }
}
