/*
 * Base for quest conditions, each exposed as a stream of booleans for a quest id.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
	public abstract class QuestCheck : ScriptableObject
	{
		public abstract IObservable<bool> OnCheckChanged(string id);
	}
}
