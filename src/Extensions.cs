using System.Collections.Generic;
using UnityEngine;
using System;

public static class Extensions
{
	public static void SetLocalPosY(this Transform trans, float y)
	{
		Vector3 temp = trans.localPosition;
		temp.y = y;
		trans.localPosition = temp;
	}

	/// <summary>
	/// Depth-first, target included; returns the first match in child order, or null if none.
	/// </summary>
	public static Transform FindChildByName(this Transform target, string name)
	{
		// check if target has actual name that we are looking for.  if so, return target
		if(target.name == name)
			return target;
		
		// for all transforms in target, call FindChild on each until a transform is returned != null
		for (int i = 0; i < target.childCount; i++)
		{
			Transform result = target.GetChild(i).FindChildByName(name);
			if (result != null)
			{
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// Same search by prefix; an empty prefix matches target itself.
	/// </summary>
	public static Transform FindChildStartingWith(this Transform target, string startsWith)
	{
		// check if target has actual name that we are looking for.  if so, return target
		if(target.name.StartsWith(startsWith))
			return target;
		
		// for all transforms in target, call FindChild on each until a transform is returned != null
		for (int i = 0; i < target.childCount; i++)
		{
			Transform result = FindChildStartingWith(target.GetChild(i), startsWith);
			if (result != null)
			{
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// Checks direct children only, not deeper descendants; returns an empty list when none match.
	/// </summary>
	public static List<Transform> FindChildsStartingWith(this Transform target, string startsWith)
	{
		List<Transform> result = new List<Transform>();

		for (int i = 0; i < target.childCount; i++)
		{
			Transform elem = target.GetChild(i);

			if(elem.name.StartsWith(startsWith))
			{
				result.Add(elem);
			}
		}
		return result;
	}

	public static List<Transform> FindChildsContains(this Transform target, string containsName)
	{
		List<Transform> result = new List<Transform>();

		for (int i = 0; i < target.childCount; i++)
		{
			Transform elem = target.GetChild(i);
			
			if(elem.name.Contains(containsName))
			{
				result.Add(elem);
			}
		}
		return result;
	}
	/// <summary>
	/// Lets callers choose comparison rules, e.g. StringComparison.OrdinalIgnoreCase for a
	/// case-insensitive test.
	/// </summary>
	public static bool Contains(this String source, string toCheck, StringComparison comp)
	{
		return source.IndexOf(toCheck, comp) >= 0;
	}

	public static string ImportantCharactersFormat(this string source, string hl_color = "00c2d4")
	{
		// Each '#' toggles a color tag: "a #b# c" becomes "a [00c2d4]b[-] c". An odd count of '#'
		// leaves the last tag unclosed.
		bool inside_color = false;
		char[] chars = source.ToCharArray();
		
		string final_source = string.Empty;
		for(int i = 0; i < chars.Length; i++)
		{
			if(chars[i] == '#')
			{
				if(!inside_color)
				{
					inside_color = true;
					final_source += "[" + hl_color + "]";
				}else{
					inside_color = false;
					final_source += "[-]";
				}
			}else{
				final_source += chars[i];
			}
		}
		return final_source;
	}

}
