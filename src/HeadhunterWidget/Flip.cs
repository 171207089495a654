/*
 * Assembly-internal card flip direction: none, toward the front, or toward the back.
 */
namespace HeadhunterWidget
{
    internal enum Flip
    {
        None,
        ToFront,
        ToBack
    }
}
