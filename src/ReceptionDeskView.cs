/*
 * Hands out waiting spots at the reception desk in slot order, one customer per spot, and frees a
 * customer's spot on request.
 */
using UnityEngine;

public class ReceptionDeskView : MonoBehaviour
{
    public Transform StaffPos;
    public Transform CheckinPos;
    public Transform[] WaitingPos;

    object[] _customers;

    void Awake()
    {
        _customers = new object[WaitingPos.Length];
    }

    public Transform GetSpotToWait(object customer)
    {
        for (var i = 0; i < _customers.Length; i++)
        {
            if (_customers[i] == null)
            {
                _customers[i] = customer;
                return WaitingPos[i];
            }
        }

        // When every spot is taken, the last spot is returned without recording the customer.
        // Several customers can share it, and FreeSpot will not find them.
        return WaitingPos[WaitingPos.Length - 1];
    }

    public void FreeSpot(object customer)
    {
        for (var i = 0; i < _customers.Length; i++)
        {
            if (_customers[i] == customer)
            {
                _customers[i] = null;
                return;
            }    
        }
    }
}
