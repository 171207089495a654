/*
 * Text adjustment that inserts one of two explanations set on the asset into the text's {0}
 * placeholder.
 */
using RushHour;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/TextAdjustment/Receptionist"))]
    public class TextAdjustmentRushDirt : TextAdjustment
    {
        [SerializeField]
        [Multiline(2)]
        private string NormalExplanation;

        [SerializeField]
        [Multiline(2)]
        private string RushHourExplanation;

        public override string AdjustText(string text)
        {
            IRushHourService rushHourService = Singleton<ServiceLocator>.Instance.GetService<IRushHourService>();

            // The choice depends only on whether the locator returns a rush hour service, not on
            // whether rush hour is running. A null result selects the normal explanation.
            string explanation = rushHourService != null ? RushHourExplanation : NormalExplanation;
            return string.Format(text, explanation);
        }
    }
}
