/*
 * Flags enum whose only member, None, is the empty set 0.
 */
namespace UnityEngine.UI
{
	[System.Flags]
	public enum UISpellInfo_Flags
	{
		None = 0
	}
}
