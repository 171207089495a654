/*
 * Entity that turns a regular customer's stamina changes into progress on their next task.
 */
using AI;
using UnityEngine;

public class CustomerTasksEntity : IEntity
{
    private readonly RegularCustomer _regular;

    public CustomerTasksEntity(RegularCustomer regular)
    {
        _regular = regular;
    }

    public void StaminaChange(int change)
    {
        var task = _regular.GetNextTask();
        // Spent stamina arrives as a negative change and adds to Used, capped at Target: Used 5,
        // change -10 and Target 12 give min(12, 15) = 12.
        task.Used.Value = Mathf.Min(task.Target, task.Used.Value - change);
    }
}
