/*
 * Maps each of eight enum members to a string spelled exactly like that member's own name; any
 * value outside the enum yields an empty string.
 */
using UnityEngine;

public class Atlas_InAppItems
{
	public enum SpriteNames
	{
		InAppIcon_AdvancedRanks,
		InAppIcon_AttributeBlock,
		InAppIcon_AttributeBlock_5,
		InAppIcon_AttributeReset,
		InAppIcon_Gold,
		InAppIcon_Gold_5,
		InAppIcon_MissionPack1,
		InAppIcon_StackLimit,
	}

	public static string GetSpriteNameString(SpriteNames enSpriteName)
	{
		switch (enSpriteName)
		{
			case SpriteNames.InAppIcon_AdvancedRanks: return "InAppIcon_AdvancedRanks";
			case SpriteNames.InAppIcon_AttributeBlock: return "InAppIcon_AttributeBlock";
			case SpriteNames.InAppIcon_AttributeBlock_5: return "InAppIcon_AttributeBlock_5";
			case SpriteNames.InAppIcon_AttributeReset: return "InAppIcon_AttributeReset";
			case SpriteNames.InAppIcon_Gold: return "InAppIcon_Gold";
			case SpriteNames.InAppIcon_Gold_5: return "InAppIcon_Gold_5";
			case SpriteNames.InAppIcon_MissionPack1: return "InAppIcon_MissionPack1";
			case SpriteNames.InAppIcon_StackLimit: return "InAppIcon_StackLimit";
			// Underlying values run 0 to 7 in declaration order, so a cast such as (SpriteNames)8
			// matches no case and falls through to here.
			default: return string.Empty;
		}
	}

}//end Atlas_InAppItems
