/*
 * Exposes the bar's staff, customer and fruits-cup anchors and drives the bar's Animator.
 */
using UnityEngine;

public class BarView : MonoBehaviour
{
    public Transform StaffPos;
    public Transform CustomerPos;
    public Transform FruitsCup;
    [SerializeField]
    Animator Animator;

    public void TriggerStraddle()
    {
        if(Animator != null)
        {
            Animator.SetTrigger("Straddle");
        }
    }

    public void SetCustomerSex(CustomerSex sex)
    {
        // Sets the bool named for this sex and clears the one for its opposite, leaving one of the
        // pair true.
        Animator.SetBool(sex.ToString(), true);
        Animator.SetBool(sex.GetOpposite().ToString(), false);
        
    }
}
