/*
 * An empty MonoBehaviour with no members; attaching it adds no behaviour.
 */
using UnityEngine;

namespace Tutorial
{
    public class FocuserDebugTest : MonoBehaviour
    {
    }
}
