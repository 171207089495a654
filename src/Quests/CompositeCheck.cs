/*
 * Gives checks an array of child checks to combine.
 */
using UnityEngine;

namespace Quests
{
	internal abstract class CompositeCheck : QuestCheck 
	{
		public QuestCheck[] Checks;
	}
}
