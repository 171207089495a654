/*
 * Holds the base for checks that compare an observed value to a configured one. It also defines
 * the five comparison operators, applied through CompareTo with the observed value on the left.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Quests
{
	/// <summary>
	/// Compare a value with the currently saved value.
	/// </summary>
	public abstract class CheckValue<T> : QuestCheck
	{
		public CompareOperator Operator;
		public T Value;
	}

	public enum CompareOperator
	{
		Lesser,
		LesserOrEqual,
		Equal,
		BiggerOrEqual,
		Bigger
	}

	public static class CompareOperatorExtensions
	{
		/// <summary>
		/// value1 is the observed value and value2 the configured one. For example, Lesser with 3
		/// and 5 gives true, because 3.CompareTo(5) is negative.
		/// </summary>
		public static bool Compare<T>(this CompareOperator o, T value1, T value2)
			where T : IComparable
		{
			switch (o)
			{
				case CompareOperator.Equal:
					return value1.CompareTo(value2) == 0;
				case CompareOperator.Lesser:
					return value1.CompareTo(value2) < 0;
				case CompareOperator.LesserOrEqual:
					return value1.CompareTo(value2) <= 0;
				case CompareOperator.BiggerOrEqual:
					return value1.CompareTo(value2) >= 0;
				case CompareOperator.Bigger:
					return value1.CompareTo(value2) > 0;
			}

			// Reached only for a value outside the five enum members, which counts as not met.
			return false;
		}
	}
}
