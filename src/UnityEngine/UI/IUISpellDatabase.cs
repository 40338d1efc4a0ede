/*
 * ScriptableObject asset of spell records. Get indexes spells directly, while GetByID scans for
 * the first matching ID and returns null if there is none. Flags is marked with BitMaskAttribute
 * carrying its enum type.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class UISpellDatabase : ScriptableObject
	{
		public UISpellInfo[] spells;

		public UISpellInfo Get(int index)
		{
			return spells[index];
		}
		
		public UISpellInfo GetByID(int ID)
		{
			for (int i = 0; i < spells.Length; i++)
			{
				if (spells[i].ID == ID)
					return spells[i];
			}
			
			return null;
		}
	}
	
	[System.Serializable]
	public class UISpellInfo
	{
		public int ID;
		public string Name;
		public Sprite Icon;
		public string Description;
		[global::BitMask(typeof(UISpellInfo_Flags))]
		public UISpellInfo_Flags Flags;
		public float Range;
		public float Cooldown;
		public float CastTime;
		public float PowerCost;
	}
}
