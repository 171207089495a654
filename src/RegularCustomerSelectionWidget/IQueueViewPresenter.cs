/*
 * View contract for the command queue: command rows are fetched by index, and all of them can be
 * emptied at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public interface IQueueViewPresenter : MVC.IBaseViewPresenter
    {
        ICommandViewPresenter GetCommandViewPresenterAt(int index);
        /// <summary>
        /// Empties every command row.
        /// </summary>
        void ResetList();
    }
}
