/*
 * Equipment kinds; None, value 0, is the only member.
 */
namespace UnityEngine.UI
{
	public enum UIEquipmentType
	{
		None
	}
}
