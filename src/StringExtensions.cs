/*
 * Tests a string against several candidates and returns true at the first one it contains or ends
 * with. An empty candidate list gives false.
 */
using System;
 
public static class StringExtensions 
{
	public static bool ContainsAny(this string str, params string[] values)
	{
		foreach (string value in values)
		{
			if (str.Contains(value))
				return true;
		}
		return false;
	}

	public static bool EndsWithAny(this string str, params string[] values)
	{
		foreach (string value in values)
		{
			if (str.EndsWith(value))
				return true;
		}
		return false;
	}
}
