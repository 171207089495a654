/*
 * Marks a field with a PropertyAttribute that stores one Type in propType.
 */
using System;
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
	public Type propType;
	public EnumFlagsAttribute(Type aType) {
		propType = aType;
	}
}
