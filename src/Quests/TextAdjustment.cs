/*
 * Base asset for rewriting quest text, with one abstract method that takes a string and returns
 * one.
 */
using UnityEngine;

namespace Quests
{
    public abstract class TextAdjustment : ScriptableObject
    {
        public abstract string AdjustText(string text);
    }
}
