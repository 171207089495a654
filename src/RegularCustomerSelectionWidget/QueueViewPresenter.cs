/*
 * Command queue list whose entries are the Panel's children, each expected to carry a
 * CommandViewPresenter. The entries are gathered once on first access and reused by index.
 */
using MVC;
using UnityEngine;


namespace RegularCustomerSelectionWidget
{
    public class QueueViewPresenter :
        BaseViewPresenter,
        IQueueViewPresenter
    {
        [SerializeField] private Transform Panel;

        private CommandViewPresenter[] _commandViewPresenters;

        private CommandViewPresenter[] CommandViewPresenters
        {
            get
            {
                // Built once, so children added to Panel later are not picked up, and a child
                // without the component leaves a null entry.
                if (_commandViewPresenters == null)
                {
                    _commandViewPresenters = new CommandViewPresenter[Panel.childCount];
                    for (int i = 0; i < Panel.childCount; i++)
                    {
                        _commandViewPresenters[i] = Panel.GetChild(i).GetComponent<CommandViewPresenter>();
                    }
                }

                return _commandViewPresenters;
            }
        }

        public ICommandViewPresenter GetCommandViewPresenterAt(int index)
        {
            return CommandViewPresenters[index];
        }

        /// <summary>
        /// Clearing passes a null image, so every entry shows its empty placeholder and hides its
        /// cancel button.
        /// </summary>
        public void ResetList()
        {
            foreach (var commandViewPresenter in CommandViewPresenters)
            {
                commandViewPresenter.SetData(string.Empty);
            }
        }
    }
}
