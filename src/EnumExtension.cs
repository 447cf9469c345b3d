/*
 * Returns the Value of the first StrVal attribute on an enum member, or null when the member has
 * none.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class EnumExtension
{
	public static string AsString(this Enum value)
	{
		string output = null;
		if (value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StrVal), false) is StrVal[] enumValues && enumValues.Length > 0)
		{
			output = enumValues[0].Value;
		}

		return output;
	}
}
