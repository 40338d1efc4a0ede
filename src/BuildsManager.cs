/*
 * Holds the material cost of each buildable structure in an array indexed by the integer value of
 * Params.Structure. Awake fills it once with a Build per structure, and each Build gets a list of
 * Mat entries pairing a material name with an amount. Code that reads builds therefore needs Awake
 * to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildsManager : MonoBehaviour {

	/// <summary>
	/// Sized to the number of Params.Structure names, so the cast-to-int indexing below assumes the
	/// enum values run from 0 without gaps. Any structure not assigned in Awake stays null.
	/// NonSerialized keeps Unity from saving or restoring this array, so its contents come only
	/// from Awake.
	/// </summary>
	[System.NonSerialized]
	public Build[] builds = new Build[System.Enum.GetValues(typeof(Params.Structure)).Length];
	// Use this for initialization
	void Awake () {
		// Each entry gets a newly created list, so no two Build objects are handed the same list
		// instance. For example, FURNACE costs 5 WOOD and 1 ROPE.
		List<Mat> mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 5));
		mats.Add (new Mat("ROPE", 1));
		builds [(int)Params.Structure.FURNACE] = new Build((int)Params.Structure.FURNACE, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 3));
		builds [(int)Params.Structure.CHEST] = new Build((int)Params.Structure.CHEST, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("STONE", 5));
		builds [(int)Params.Structure.STONE_FURNACE] = new Build((int)Params.Structure.STONE_FURNACE, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("STONE", 3));
		builds [(int)Params.Structure.STONE_CHEST] = new Build((int)Params.Structure.STONE_CHEST, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 2));
		mats.Add (new Mat("STONE", 4));
		builds [(int)Params.Structure.WOOD_STONE_FLOOR] = new Build((int)Params.Structure.WOOD_STONE_FLOOR, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("STONE", 15));
		mats.Add (new Mat("METAL", 1));
		builds [(int)Params.Structure.STONE_FLOOR] = new Build((int)Params.Structure.STONE_FLOOR, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 3));
		builds [(int)Params.Structure.WOOD_BRIDGE] = new Build((int)Params.Structure.WOOD_BRIDGE, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 2));
		builds [(int)Params.Structure.WOOD_DOOR] = new Build((int)Params.Structure.WOOD_DOOR, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 5));
		mats.Add (new Mat("STONE", 5));
		// Material names are free strings, so CAULDRON counts as a cost material here just like
		// WOOD or STONE.
		mats.Add (new Mat("CAULDRON", 2));
		builds [(int)Params.Structure.COOKING_POT] = new Build((int)Params.Structure.COOKING_POT, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 8));
		mats.Add (new Mat("STONE", 10));
		mats.Add (new Mat("METAL", 8));
		builds [(int)Params.Structure.SIGN] = new Build((int)Params.Structure.SIGN, mats);

		mats = new List<Mat>();
		mats.Add (new Mat("WOOD", 10));
		builds [(int)Params.Structure.BUILDING] = new Build((int)Params.Structure.BUILDING, mats);

		// From here on the cost list is written inline; KITCHEN, for instance, needs 5 WOOD, 2
		// STONE and 1 CAULDRON.
		builds [(int)Params.Structure.WOOD_STAIRS] = new Build((int)Params.Structure.WOOD_STAIRS, new List<Mat>{new Mat("WOOD", 4)});
		builds [(int)Params.Structure.STONE_BRIDGE] = new Build((int)Params.Structure.STONE_BRIDGE, new List<Mat>{new Mat("STONE", 5)});
		builds [(int)Params.Structure.STONE_STAIRS] = new Build((int)Params.Structure.STONE_STAIRS, new List<Mat>{new Mat("STONE", 6)});
		builds [(int)Params.Structure.CAMPFIRE] = new Build((int)Params.Structure.CAMPFIRE, new List<Mat>{new Mat("WOOD", 5), new Mat("STONE", 2)});
		builds [(int)Params.Structure.WELL] = new Build((int)Params.Structure.WELL, new List<Mat>{new Mat("STONE", 8), new Mat("WOOD", 2)});
		builds [(int)Params.Structure.TABLE] = new Build((int)Params.Structure.TABLE, new List<Mat>{new Mat("WOOD", 6)});
		builds [(int)Params.Structure.FENCE] = new Build((int)Params.Structure.FENCE, new List<Mat>{new Mat("WOOD", 2)});
		builds [(int)Params.Structure.KITCHEN] = new Build((int)Params.Structure.KITCHEN, new List<Mat>{new Mat("WOOD", 5), new Mat("STONE", 2), new Mat("CAULDRON", 1)});
	}

	void Start () {
	
	}
}
