/*
 * ScriptableObject asset holding serializable item records. Get indexes items directly and throws
 * when the index is out of range. GetByID scans linearly and returns the first record with a
 * matching ID, or null.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class UIItemDatabase : ScriptableObject
	{
		public UIItemInfo[] items;

		public UIItemInfo Get(int index)
		{
			return items[index];
		}

		public UIItemInfo GetByID(int ID)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].ID == ID)
					return items[i];
			}

			return null;
		}
	}

	[System.Serializable]
	public class UIItemInfo
	{
		public int ID;
		public string Name;
		public Sprite Icon;
		public string Description;
		public UIEquipmentType EquipType;
		public int ItemType;
		public string Type;
		public string Subtype;
		public int Damage;
		public float AttackSpeed;
		public int Block;
		public int Armor;
		public int Stamina;
		public int Strength;
	}
}
