/*
 * Marks the spot where a staff member stands at the bucket.
 */
using UnityEngine;

public class BucketView : MonoBehaviour
{
    public Transform StaffPos;
}
