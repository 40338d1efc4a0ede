/*
 * Property attribute storing a System.Type, applied to UISpellInfo.Flags with its enum type.
 */
using UnityEngine;

public class BitMaskAttribute : PropertyAttribute
{
	public System.Type propType;
	public BitMaskAttribute (System.Type aType) {
		propType = aType;
	}
}
