/*
 * Displays one row of competition results: the 1-based place, a medal for the top three, the gem
 * reward, the names, the result text, and a highlight for the player's own row. Each setter is
 * independent. SetPlace sets the visibility of every medal and gem element on each call. Because
 * of that, a reused row never keeps the icons from its previous placement.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace CompetitionResultsWindow
{	
	public class CompetitionPlacementViewPresenter : BaseViewPresenter, ICompetitionPlacementViewPresenter
	{
		[SerializeField]
		private Image Background;
		[SerializeField]
		private Text Placement;
		[SerializeField]
		private Text DisplayName;
		[SerializeField]
		private Text RegularName;
		[SerializeField]
		private Text Result;
		[SerializeField]
		private GameObject ResultGemDividingLine;
		[SerializeField]
		private GameObject GemIcon;
		[SerializeField]
		private Text GemCount;
		[SerializeField]
		private GameObject GemMedalDividingLine;
		[SerializeField]
		private Image GoldMedalIcon;
		[SerializeField]
		private Image SilverMedalIcon;
		[SerializeField]
		private Image BronzeMedalIcon;
		[SerializeField]
		private Color NormalColor;

		public void SetPlace(int place, int rewardGems)
		{
			// place is zero-based, so place 0 is shown as "1." and place 9 as "10.".
			Placement.text = string.Format("{0}.", place + 1);
			// Only places 0, 1 and 2 get a medal and the gem/medal divider. Any other value,
			// negatives included, hides all three medals and the divider.
			if (place == 0)
			{
				GoldMedalIcon.gameObject.SetActive(true);
				SilverMedalIcon.gameObject.SetActive(false);
				BronzeMedalIcon.gameObject.SetActive(false);
				GemMedalDividingLine.SetActive(true);
			}
			else if (place == 1)
			{
				GoldMedalIcon.gameObject.SetActive(false);
				SilverMedalIcon.gameObject.SetActive(true);
				BronzeMedalIcon.gameObject.SetActive(false);
				GemMedalDividingLine.SetActive(true);
			}
			else if (place == 2)
			{
				GoldMedalIcon.gameObject.SetActive(false);
				SilverMedalIcon.gameObject.SetActive(false);
				BronzeMedalIcon.gameObject.SetActive(true);
				GemMedalDividingLine.SetActive(true);
			}
			else
			{
				GoldMedalIcon.gameObject.SetActive(false);
				SilverMedalIcon.gameObject.SetActive(false);
				BronzeMedalIcon.gameObject.SetActive(false);
				GemMedalDividingLine.SetActive(false);
			}

			GemCount.text = rewardGems.ToString();
			// Zero or a negative reward hides the count, the gem icon and the divider. The count
			// text is still written, so a row shows "0" only if it is made active again elsewhere.
			bool isGemRewardEnough = rewardGems > 0;
			GemCount.gameObject.SetActive(isGemRewardEnough);
			GemIcon.SetActive(isGemRewardEnough);
			ResultGemDividingLine.SetActive(isGemRewardEnough);
		}

		public void SetDisplayName(string displayName)
		{
			DisplayName.text = displayName;
		}

		public void SetRegularName(string regularName)
		{
			RegularName.text = regularName;
		}

		public void SetResult(string result)
		{
			Result.text = result;
		}

		public void SetOwn(bool own)
		{
			// The player's own row is white; every other row uses the Inspector-set NormalColor.
			Background.color = own ? Color.white : NormalColor;
		}
	}
}
