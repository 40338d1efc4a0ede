/*
 * Talent asset: Get indexes talents directly, and GetByID returns the first record with a matching
 * ID, or null. Each record holds spellEntry and maxPoints.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class UITalentDatabase : ScriptableObject
	{
		public UITalentInfo[] talents;

		public UITalentInfo Get(int index)
		{
			return talents[index];
		}
		
		public UITalentInfo GetByID(int ID)
		{
			for (int i = 0; i < talents.Length; i++)
			{
				if (talents[i].ID == ID)
					return talents[i];
			}
			
			return null;
		}
	}

	[System.Serializable]
	public class UITalentInfo
	{
		public int ID;
		public int spellEntry;
		public int maxPoints;
	}
}
