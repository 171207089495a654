/*
 * Unity UI view for the crowns widget. SetCrowns writes the given string directly into the
 * serialized Text component.
 */
namespace CrownsWidget
{
    using UnityEngine;
    using MVC;
    using UnityEngine.UI;

    public class CrownsWidgetViewPresenter : BaseViewPresenter, ICrownsWidgetViewPresenter
    {
        [SerializeField]
        private Text Crowns;

        public void SetCrowns(string text)
        {
            Crowns.text = text;
        }
    }
}
