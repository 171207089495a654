/*
 * A clickable massage bed that keeps a queue of regular customers. When it is clicked with a
 * regular customer selected, it plays the use effect and hands itself to that customer's command
 * executor.
 */
using System.Collections.Generic;
using EntitySelection;
using UnityEngine;

public class MasseuseBedView : MonoBehaviour, IClickable, IInputModule
{
    public Transform StaffEntry;
    public Transform CustomerEntry;

    IEntitySelectionService _selectionService;
    IVFXService _vfxService;

    public List<RegularCustomer> RegularQueue { get; set; }

    void Awake()
    {
        RegularQueue = new List<RegularCustomer>();
    }

    void Start()
    {
        _selectionService = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();
        _vfxService = Singleton<ServiceLocator>.Instance.GetService<IVFXService>();
    }

    /// <summary>
    /// A customer is added only once, so one already waiting keeps its place.
    /// </summary>
    public void Enqueue(RegularCustomer regular)
    {
        if(!RegularQueue.Contains(regular))
        {
            RegularQueue.Add(regular);
        }        
    }
    public void Dequeue()
    {
        // Removes the front entry; RemoveAt throws on an empty queue.
        RegularQueue.RemoveAt(0);
    }

    public bool OnClick(Ray ray)
    {
        // With no regular customer selected the click has no effect and false is returned; true
        // means the click was used.
        if(_selectionService.SelectedRegularCustomer == null)
        {
            return false;
        }

        _vfxService.Play(VFX.UseEntity, transform.position);
        _selectionService.SelectedRegularCustomer.RegularCommandExecutor.EnqueueMassueseBed(this);
        return true;
    }

    public InputModulePriority Priority { get { return InputModulePriority.UseEntity; } }

    public GameObject GetGameObject() 
    {
        return gameObject;
    }
}
